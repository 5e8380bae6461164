/*
 * Lets the mouse drag this object in X and Y while its Z stays fixed.
 */
using UnityEngine;

public class DragObject : MonoBehaviour
{
    private bool isDragging;
    private Vector3 offset;

    private void OnMouseDown()
    {
        isDragging = true;
        // The offset keeps the grabbed point under the cursor instead of snapping the object's
        // centre to it.
        offset = transform.position - GetMouseWorldPos();
    }

    private void OnMouseUp()
    {
        isDragging = false;
    }

    private void Update()
    {
        if (isDragging)
        {
            Vector3 worldPos = GetMouseWorldPos() + offset;
            transform.position = new Vector3(worldPos.x, worldPos.y, transform.position.z);
        }
    }

    private Vector3 GetMouseWorldPos()
    {
        Vector3 mousePos = Input.mousePosition;
        // ScreenToWorldPoint needs a depth from the camera. Here it is the Z difference, which
        // matches that depth when the camera looks along world Z.
        mousePos.z = transform.position.z - Camera.main.transform.position.z;
        return Camera.main.ScreenToWorldPoint(mousePos);
    }
}
