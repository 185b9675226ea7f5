/*
 * Spawns cars on timers and turns mouse input into car commands. Start layers four repeating spawn
 * schedules, beginning at 0, 10, 20 and 41 seconds, so cars appear more often as the round goes
 * on. A press records which object the ray hit. Releasing over the same car toggles it between
 * stopped and moving. Releasing over no collider after pressing a car adds drag distance to its
 * speed and asks it to boost. LateUpdate keeps deltaMouse as the pixels dragged since the press.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public GameObject[] newCar;

	public Transform[] reSpawnPositions;

	public RepawnBusy[] busyTriggers;

	public float[] lastSlotTime;

	public static float deltaMouse;

	public static GameController gameControllerInstance;


	private Ray ray;
	private RaycastHit hit;
	public Camera cam;
	private bool isMouseDown;
	private Vector3 oldMousePosition;
	private string collidedTag;
	private CarController carController;

	private GameObject collidedObj;




void Start()
{
	gameControllerInstance = this;

		InvokeRepeating("CreateNewCar",0f, 0.8f);
		InvokeRepeating("CreateNewCar",10f, 1.3f);
		InvokeRepeating("CreateNewCar",20f, 2f);
		InvokeRepeating("CreateNewCar",41f, 2f);


		// Clears the shared flag the previous round may have left set.
		CarController.stopGame = false;

		cam = Camera.main;
	
}
	
	// Update is called once per frame
	void Update () {

		if(CarController.stopGame)
		{
			return ;
		}


		if(Input.GetKeyDown(KeyCode.Mouse0))
		{
			isMouseDown = true;
			oldMousePosition = Input.mousePosition;

			ray = cam.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(ray,out hit,1200))
			{
				collidedTag 	= hit.collider.tag;
				collidedObj		= hit.collider.gameObject;


			}else{

			collidedObj = null;
			collidedTag = string.Empty ;

			}

		}else if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			isMouseDown = false;

			ray = cam.ScreenPointToRay(Input.mousePosition);

			if(Physics.Raycast(ray,out hit,1200))
			{

				if((collidedObj == hit.collider.gameObject) && collidedTag.Contains("Cars"))
				{
					carController = collidedObj.GetComponent<CarController>();
					carController.StopCar();

				}


			}else if(collidedObj != null && collidedTag.Contains("Cars"))

			{
				carController = collidedObj.GetComponent<CarController>();

				// Speed grows by 0.006 per dragged pixel, so a 100-pixel drag adds 0.6.
				carController.carSpeed = (carController.carSpeed + (deltaMouse * 0.006f));

				carController.MoveCarFast();
		}
		}

	}
	void LateUpdate()
	{
		if(isMouseDown)
			deltaMouse   = Vector3.Distance(oldMousePosition,Input.mousePosition);
			else 
			deltaMouse =0;

	}
	public int randomValue;
	void CreateNewCar()
	{
		if(CarController.stopGame)
		{
			return ;
		}
		randomValue = Random.Range(0, reSpawnPositions.Length);

		// busyTriggers is indexed like reSpawnPositions, so the arrays must line up. A busy slot
		// skips this tick and is not retried.
		if(busyTriggers[randomValue].isBusy)
		{

			return;
		}

		Instantiate(
				newCar[
				Random.Range(0 , newCar.Length )],
				reSpawnPositions[
				randomValue].position , 
				 reSpawnPositions[randomValue].rotation);

	}
}
