/*
 * Builds the rider and board from a prefab and wires them into the other controllers. At start it
 * creates one pair, waits until SwapMaterials reports materials loaded, then rebuilds it through
 * RefreshSurferBoard. Each build keeps the male or female rider, detaches rider and board from the
 * prefab root, and hands their transforms, collision component, joint target and audio sources to
 * BarControl2, KiteTerrain and PlaySplash. A rebuild then copies the old pose onto the new objects
 * and either destroys the old pair or hides the new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DitzelGames.FastIK;

public class ReloadControl : MonoBehaviour
{
    public GameObject surfer_board;
    public BarControl2 bc2;
    public KiteTerrain kt; 
    public FastIKFabric leftHandIK;
    public FastIKFabric rightHandIK;
    public PlaySplash playSplash;

    public Transform kSurfer, kBoard;
    private void Start()
    {
        StartCoroutine(DelayedSuferBoard());
    }
    IEnumerator DelayedSuferBoard()
    {
        NewSurferBoard();
        while (!SwapMaterials.materialsLoaded)
        {
            yield return new WaitForSeconds(.1f);
        }
        RefreshSurferBoard(true);
    }
    void NewSurferBoard()
    {
        GameObject surferBoard = Instantiate(surfer_board, transform.position, surfer_board.transform.rotation);
        // UISettings.surfer 0 keeps the male model; any other value keeps the female one and hides
        // the male.
        if (UISettings.surfer == 0) {
            kSurfer = surferBoard.transform.Find ("SurferMale");
            if(surferBoard.transform.Find("SurferFemale"))
                surferBoard.transform.Find ("SurferFemale").gameObject.SetActive(false);
        } else {
            kSurfer = surferBoard.transform.Find ("SurferFemale");
            surferBoard.transform.Find("SurferMale").gameObject.SetActive(false);
        }
        kBoard = surferBoard.transform.Find("Board");

        // Detaching leaves rider and board in the scene as root objects, so destroying the emptied
        // prefab root leaves them intact.
        surferBoard.transform.DetachChildren();
        Destroy(surferBoard);

        kSurfer.position = transform.position;
        bc2.surfer = kSurfer;
        bc2.board = kBoard;
        var boardCollission = kBoard.Find("kiteboard").gameObject.GetComponent<BoardCollission>();
        kt.bc = boardCollission;
        bc2.boardCollission = boardCollission;
        // The board joint is tied to the rider's pelvis body, so the board follows the new rider.
        kBoard.GetComponent<ConfigurableJoint>().connectedBody = kSurfer.Find("pelvis").gameObject.GetComponent<Rigidbody>();

        playSplash.boardAudio = kBoard.gameObject.GetComponent<AudioSource>();
        playSplash.surferAudio = kSurfer.Find("pelvis").gameObject.GetComponent<AudioSource>();
        var boardOff = kBoard.transform.Find("kiteboard/kiteboardDettached");
        playSplash.boardOffAudio = boardOff.gameObject.GetComponent<AudioSource>();
    }
    public void RefreshSurferBoard(bool destroying)
    {
        // The old references are saved first because NewSurferBoard overwrites kSurfer and kBoard.
        var oldSurfer = kSurfer;
        var oldBoard = kBoard;
        NewSurferBoard();
        CopyTransforms(oldSurfer, kSurfer, "IK");
        CopyTransforms(oldBoard, kBoard, "IK");
        if (destroying) 
        {
            Destroy (oldSurfer.gameObject);
            Destroy (oldBoard.gameObject);
        } 
        else 
        {
            kSurfer.gameObject.GetComponent<SkinnedMeshRenderer> ().enabled = false;
            kSurfer.transform.Find("pelvis/spine_01/Harness").gameObject.GetComponent<MeshRenderer> ().enabled = false;
            kBoard.transform.Find ("kiteboard").gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        Debug.Log ("Init Hands IK " + Time.timeSinceLevelLoad);
        // Hand paths must match the rider skeleton; IK is initialised again on the new hands.
        Transform leftHand = kSurfer.Find("pelvis/spine_01/spine_02/spine_03/clavicle_l/upperarm_l/lowerarm_l/hand_l");
        Transform rightHand = kSurfer.Find("pelvis/spine_01/spine_02/spine_03/clavicle_r/upperarm_r/lowerarm_r/hand_r");
        leftHandIK = leftHand.gameObject.GetComponent<FastIKFabric>();
        rightHandIK = rightHand.gameObject.GetComponent<FastIKFabric>();
        leftHandIK.Init();
        rightHandIK.Init();
    }
    /// <summary>
    /// Recursively copies world position and rotation onto children matched by name. A transform
    /// carrying the given tag is skipped along with its whole subtree, and source children with no
    /// counterpart are ignored.
    /// </summary>
    public void CopyTransforms(Transform sourceTransform, Transform targetTransform, string tag)
    {
        if(sourceTransform.gameObject.tag != tag)
        {
            targetTransform.position = sourceTransform.position;
            targetTransform.rotation = sourceTransform.rotation;
            foreach(Transform sourceChild in sourceTransform)
            {
                Transform targetChild = targetTransform.Find(sourceChild.name);
                
                if(targetChild)
                {
                    CopyTransforms(sourceChild, targetChild, tag);
                }
            }
        }
    }
}
