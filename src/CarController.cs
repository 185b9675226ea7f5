/*
 * Moves one car forward along its local up axis each frame, at a speed picked once at start. It
 * has three states: stopped, normal and boosted. GameController's tap and drag handling calls
 * StopCar and MoveCarFast to change the state. Passing a trigger whose name contains "Score" adds
 * points, and hitting another car ends the round by setting the shared static stopGame flag, which
 * freezes every car's Update.
 */
using UnityEngine;

public class CarController : MonoBehaviour {

	public enum carStates
	{
		stop,
		normalSpeed,
		DoubleSpeed,
	}

	private float carStartTime;
	public GameObject scoreDisplayInCollision;
	public GameObject scoreDisplayInCollision2;
	public float carSpeed;
	public  bool isMoving = true;
	public carStates currentState;
	string  incomingName;
	bool justOnce;

	/// <summary>
	/// Static, so every car and GameController read the same flag; GameController sets it back to
	/// false in Start.
	/// </summary>
	public static bool stopGame = false;
	public bool renderChange;

	void Start () {
		currentState = carStates.normalSpeed;

		carStartTime = Time.timeSinceLevelLoad;

		// The Inspector speed s becomes a random value between s and 3s, e.g. 2 gives anything
		// from 2 to 6.
		carSpeed = Random.Range (carSpeed , 3 * carSpeed);
	}
	void Update () {

		if(stopGame)
		{
			return;
		}

		switch (currentState) {
		case carStates.normalSpeed:
			gameObject.transform.Translate(Vector3.up * Time.deltaTime * carSpeed);
			break;
		case carStates.DoubleSpeed:
			// Boosted cars move at 3.8 times their own speed.
			gameObject.transform.Translate(Vector3.up * Time.deltaTime * carSpeed * 3.8f);
			break;
		case carStates.stop:
			gameObject.transform.Translate(Vector3.up * Time.deltaTime * carSpeed * 0);
			break;
		default:
		
			break;
		}

	}
	void OnTriggerEnter (Collider incoming) {
		incomingName = incoming.name;
		// justOnce limits the award to the first score trigger this car enters.
		if(incomingName.Contains("Score") && !justOnce)
		{
			// Boosted cars get 20 points in total, others 10.
			UIController.staticInstance.ingameScoreCount = UIController.staticInstance.ingameScoreCount + 10;
			if(currentState == carStates.DoubleSpeed)
			UIController.staticInstance.ingameScoreCount = UIController.staticInstance.ingameScoreCount + 10;

			if(currentState == carStates.DoubleSpeed)
			{
				Instantiate(scoreDisplayInCollision2,incoming.transform.position + new Vector3(0,0,-2),Quaternion.identity);
			}
			else
			{
				Instantiate(scoreDisplayInCollision,incoming.transform.position + new Vector3(0,0,-2),Quaternion.identity);
			}

			justOnce = true;
		}
	}

	void OnCollisionEnter (Collision incoming) {
		incomingName = incoming.collider.name;
		if(incomingName.Contains("Car"))
		{

			// A crash within 2 seconds of this car spawning removes only this car and does not end
			// the game.
			if(Time.timeSinceLevelLoad - carStartTime < 2f)
			{
				collider.enabled = false;
				Destroy(gameObject);
			}
			else 
			{
				// Keeps the end-of-round sequence from running twice when more cars collide
				// afterwards.
				if(!stopGame)
				{
					SoundController.Static.CarCollisionSound();
					UIController.staticInstance.disableIngameScore.SetActive(false);

				iTween.MoveTo(UIController.staticInstance.scoreBoard, iTween.Hash("islocal",true,"position",new Vector3(0,0,0),"time",.4f,"delay",0.2f,"easetype",iTween.EaseType.easeInOutBack));
				stopGame = true;
				UIController.staticInstance.finalScoreCaliculations();
				SoundController.Static.backgroundAudio.volume = 0;

				incoming.collider.enabled = false;
				transform.GetChild(0).renderer.enabled = true; 

					print("Game Ended");		
				}
			}
		}
		
	}

	public void MoveCarFast()
	{
		// Boosts only when the drag distance exceeds 20 pixels; deltaMouse is written by
		// GameController.LateUpdate.
		if(GameController.deltaMouse >20)
		{
			SoundController.Static.CarBoostSound();
			currentState = carStates.DoubleSpeed;

		}

	}

	public void StopCar()
	{
		// Taps toggle between stopped and normal, and a tap on a boosted car stops it.
		if(currentState == carStates.normalSpeed)
		{
		currentState = carStates.stop;
		}
		else if (currentState == carStates.stop)
		{
			currentState = carStates.normalSpeed;
		}
		else if (currentState == carStates.DoubleSpeed)
		{
			currentState = carStates.stop;
		}
	}

}
