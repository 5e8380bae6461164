/*
 * Keeps a UI toggle's label colour in step with its state (black when on, white when off). On the
 * one toggle marked by paypalFlag, it also mirrors that state into the static paypalProcessor that
 * every instance reads at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleProcessors : MonoBehaviour
{
	public bool paypalFlag = false; //Constant, only in paypal ["true" only in the paypal one], set from editor
	public static bool deactivateStripe = false;
	public static bool deactivatePaypal = false;
	public static bool paypalProcessor = false; //Toggle status

    void Start()
	{
		// If paypalProcessor was already chosen, the flagged toggle starts on and every other one
		// starts off.
		if(paypalProcessor)
		{
			if(paypalFlag)
			{
			gameObject.GetComponent<Toggle>().isOn = true;
			gameObject.GetComponentInChildren<Text>().color = Color.black;
			}
			if(!paypalFlag){
			gameObject.GetComponent<Toggle>().isOn = false;
			gameObject.GetComponentInChildren<Text>().color = Color.white;
			}
		}
	}

    public void OnUpdate()
    {
		if(gameObject.GetComponent<Toggle>().isOn)
		{
			gameObject.GetComponentInChildren<Text>().color = Color.black;
		}
		else gameObject.GetComponentInChildren<Text>().color = Color.white;


		if(paypalFlag)
		{
			// Only the flagged instance writes the shared value, so other toggles cannot overwrite
			// it.
			paypalProcessor = gameObject.GetComponent<Toggle>().isOn;
		}
    }
}
