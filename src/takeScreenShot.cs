/*
 * Pressing G resizes the window to 640 by 1136 and saves a numbered screenshot.
 */
using UnityEngine;

public class takeScreenShot : MonoBehaviour {

	string resolution;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.G))
		{
			Screen.SetResolution(640, 1136, false);
			resolution = "" + Screen.width + "X" + Screen.height;

			Application.CaptureScreenshot("ScreenShot-"+resolution+"-"+ PlayerPrefs.GetInt("number" , 0)+".png");
			// The counter is kept in PlayerPrefs, so file names keep increasing across runs.
			PlayerPrefs.SetInt("number" , PlayerPrefs.GetInt("number" , 0)+1);
		}
	}
}
