using UnityEngine;

/// <summary>
/// Moves the camera 1 unit along local Z for each button press.
/// </summary>
public class CameraMoveScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void GoButton()
	{
		// Go moves toward -Z and Back toward +Z.
		transform.localPosition += new Vector3(0,0,-1f);


	}

	public void BackButton()
	{
		transform.localPosition += new Vector3(0,0,1f);
	}
}
