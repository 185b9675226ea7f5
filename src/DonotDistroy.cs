/*
 * Marks its object to survive scene loads, repeating the call every frame.
 */
using UnityEngine;

public class DonotDistroy : MonoBehaviour {
	void Start () {
	
	}
	void Update () {
		DontDestroyOnLoad (gameObject);
	}
}
