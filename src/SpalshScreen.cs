/*
 * Fades a splash logo in over 1 second and out after 2. It loads the main menu after 3 seconds, or
 * at once while the mouse is held.
 */
using UnityEngine;

public class SpalshScreen : MonoBehaviour {
public GameObject logo;

	void Start () {
		Invoke("loadMenuLevel", 3f);

		iTween.FadeTo(logo, 1, 1);
		iTween.FadeTo(logo, iTween.Hash("alpha", 0, "time",1f, "delay" , 2f));

		// Keeps the device screen from dimming.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void loadMenuLevel()
	{
		Application.LoadLevel("MainMenu");
	}

	void Update()
	{
		if(Input.GetKey(KeyCode.Mouse0))
		{
			loadMenuLevel();
		}
		
		if(Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
}
