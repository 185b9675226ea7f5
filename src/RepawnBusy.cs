using UnityEngine;

public class RepawnBusy : MonoBehaviour {

	public static RepawnBusy repawnBusyInstance;

	public bool isBusy;
	// Use this for initialization
	void Start () {
		repawnBusyInstance = this;
	}
	void OnTriggerEnter (Collider incoming) {
	// Any collider inside the trigger marks the lane busy. A second car leaving clears the flag
	// even if another car is still inside.
	isBusy = true;
		gameObject.name = "BUSY ... ";
	}
	void OnTriggerExit (Collider other) {
		isBusy = false;
		gameObject.name = "Clear ";
	}
}
