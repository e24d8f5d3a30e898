/*
 * Start appends 1, 5, 2, 5 to the list after any inspector entries and logs every entry in order;
 * duplicates are kept.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class testestes : MonoBehaviour {
    [SerializeField]
    public UnityEvent<int> a;

    public List<int> numTes = new List<int>();

	void Start () 
	{
        numTes.Add(1);
        numTes.Add(5);
        numTes.Add(2);
        numTes.Add(5);

        foreach(int num in numTes)
        {
            Debug.Log(num);
        }
	}
	
	void Update () {
	
	}
}
