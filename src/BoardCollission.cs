/*
 * Ends the ride when the board's trigger touches the goal or an obstacle, and then turns the rider
 * into a ragdoll. OnTriggerEnter and Update both lead to BoardOff. Update acts on the static
 * removeBoard request. BoardOff sets CameraControl.gameOver and the static boardoff flag, frees
 * the dettached transform and hides this object's parent. For the selected surfer, it then clones
 * each listed CharacterJoint onto the object at the same index and disables the foot IK. Each
 * joint array and its object array are matched by index.
 */
using UnityEngine;
using System.Reflection; 
using DitzelGames.FastIK;

public class BoardCollission : MonoBehaviour {

	public Transform dettached;

	[Header("Male")]
	public CharacterJoint[] maleJoints;
	public GameObject[] maleObjects;

	[Header("Female")]
	public CharacterJoint[] femaleJoints;
	public GameObject[] femaleObjects;

	[Header("IK")]
	public FastIKFabric maleLfootIK;
	public FastIKFabric maleRfootIK;
	public FastIKFabric femaleLfootIK;
	public FastIKFabric femaleRfootIK;

	public static bool boardoff;
	/// <summary>
	/// A request flag that any code can set. Update consumes it on the next frame.
	/// </summary>
	public static bool removeBoard;

	public LayerMask obstablesLayer;

	HinputClasses.Gamepad gamepad;

	void Start () {
		gamepad = Hinput.gamepad[0];

		boardoff = false;
	}


	void Update () {
		if(removeBoard){
			// Cleared before BoardOff runs, so one request triggers only one call.
			removeBoard = false;
			BoardOff();	
		}
	}

	void OnTriggerEnter(Collider other){
		if(other.name == "Goal"){
			CameraControl.gameOver = true;
			CameraControl.goalReached = true;
		}

		// The layer test shifts 1 by the layer number. For example, layer 8 gives bit 256, which
		// is ANDed with the mask. It is ignored during the first 4 seconds of rideTime.
		if( ((1 << other.gameObject.layer) & obstablesLayer) != 0 && CameraControl.rideTime > 4 )
			BoardOff();
	}

	public void BoardOff () {

		Debug.Log("Board Off");

		gamepad.Vibrate(HinputClasses.VibrationPreset.Impact);

		CameraControl.gameOver = true;

		boardoff = true;

		dettached.gameObject.SetActive(true);
		dettached.parent = null;

		transform.parent.gameObject.SetActive(false);
	
		// A surfer value of 0 selects the male rig, and any other value selects the female rig.
		if(UISettings.surfer == 0){

			for(int i = 0; i < maleJoints.Length; i++){

				CharacterJoint newJoint = CopyComponent(maleJoints[i], maleObjects[i]);

				// The copied joint is attached to the Rigidbody on the object's transform parent.
				newJoint.connectedBody = maleObjects[i].transform.parent.GetComponent<Rigidbody>();

				maleObjects[i].GetComponent<Rigidbody>().drag = 0.5f;
			
			}

			maleLfootIK.enabled = false;
			maleRfootIK.enabled = false;

		}else{

			for(int i = 0; i < femaleJoints.Length; i++){

				CharacterJoint newJoint = CopyComponent(femaleJoints[i], femaleObjects[i]);

				newJoint.connectedBody = femaleObjects[i].transform.parent.GetComponent<Rigidbody>();

				femaleObjects[i].GetComponent<Rigidbody>().drag = 0.5f;
			}

			femaleLfootIK.enabled = false;
			femaleRfootIK.enabled = false;

		}

	}

	/// <summary>
	/// Adds a new component of the original's runtime type to the destination. It copies the public
	/// fields, then the writable public properties declared on Component subclasses, and returns
	/// the new component cast to T.
	/// </summary>
	T CopyComponent<T>(T original, GameObject destination) where T : Component {
		System.Type type = original.GetType();
		Component copy = destination.AddComponent(type);
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields) {
			field.SetValue(copy, field.GetValue(original));
		}
		// The joint's settings (anchors, axes, limits) are properties of the engine's types.
		foreach (PropertyInfo property in type.GetProperties()) {
			if (property.CanWrite && property.DeclaringType.IsSubclassOf(typeof(Component)))
				property.SetValue(copy, property.GetValue(original));
		}
		return copy as T;
	}

}
