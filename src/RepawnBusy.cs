using UnityEngine;

public class RepawnBusy : MonoBehaviour {

	public static RepawnBusy repawnBusyInstance;

	public bool isBusy;
	int carsInside;
	// Use this for initialization
	void Start () {
		repawnBusyInstance = this;
	}
	void OnTriggerEnter (Collider incoming) {
	// Any collider inside the trigger marks the lane busy until the last one leaves.
	carsInside++;
	isBusy = true;
		gameObject.name = "BUSY ... ";
	}
	void OnTriggerExit (Collider other) {
		if(--carsInside > 0)
			return;
		isBusy = false;
		gameObject.name = "Clear ";
	}
}
