/*
 * Logs at start whether the first child's own active flag is set.
 */
using UnityEngine;
using CommonLib;

public class tes : MonoBehaviour {

	void Start () {
        Debug.Log(this.transform.GetChild(0).gameObject.activeSelf);
	}
	
	void Update () {
	
	}
}
