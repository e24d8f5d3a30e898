/*
 * Up arrow spawns the selected prefab here; Right and Left step the selection, wrapping at both
 * ends.
 */
using UnityEngine;

public class EffectTestManager : MonoBehaviour
{
    public GameObject [] effectPref;

    int playNo;
    
	void Update ()
    {       
        if(Input.GetKeyDown(KeyCode.UpArrow))
        {
            Instantiate(effectPref[playNo], transform.position, Quaternion.identity);
        }

        //　向かって右
        if(Input.GetKeyDown(KeyCode.RightArrow))
        {
            playNo =  (playNo + 1) % effectPref.Length;
        }

        //　向かって左
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            // With three prefabs, Left from 0 goes to 2, just as Right from 2 goes back to 0.
            playNo--;
            if(playNo < 0)
            {
                playNo = effectPref.Length - 1;
            }
        }
    }
}
