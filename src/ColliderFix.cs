using UnityEngine;

public class ColliderFix : MonoBehaviour
{
    // o to ma być. Tensor na 1,1,1
    void Start()
    {
        // Centres mass at the object origin and sets a unit inertia on every axis.
        Rigidbody body = this.gameObject.GetComponent<Rigidbody>();

        body.centerOfMass = new Vector3(0, 0, 0);
        body.inertiaTensor = new Vector3(1, 1, 1);

    }


    void Update()
    {
    }
}
