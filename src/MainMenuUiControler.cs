/*
 * Runs the main menu by raycasting mouse clicks against named button colliders. On press, a
 * matching button plays the click sound and shows texture 1 of its array. On release, every button
 * returns to texture 0 and the button under the pointer acts. Play and Credits slide the menu to x
 * 20 and bring the target panel to the origin with iTween, and Back reverses that.
 */
using UnityEngine;
using System.Collections;

public class MainMenuUiControler : MonoBehaviour {
	public Camera MainCam;

	public Renderer playBtnRender;
	public Renderer moreBtnRender;
	public Renderer reviewBtnRender;
	public Renderer creditsBtnRender;
	public Renderer backBtnRender;
	public Renderer exitBtnRender;

	public Texture[] playBtnTexture;
	public Texture[] moreBtnTexture;
	public Texture[] reviewBtnTexture;
	public Texture[] creditsBtnTexture;
	public Texture[] backBtnTexture;
	public Texture[] exitBtnTexture;

	public GameObject mainMenuUi;
	public GameObject loadingMenu;
	public GameObject creditsMenu;

	public GameObject title;

	public GameObject exitBtn;

	void Start () {
	
	}
	string hitObjName;
	void Update () {
		if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			// Restoring every button first means a press released elsewhere still clears its
			// pressed look.
			OriginalTextures();

		Ray ray = MainCam.ScreenPointToRay(Input.mousePosition);

		RaycastHit hit;

			if(Physics.Raycast(ray,out hit))
				{

				hitObjName = hit.collider.name;


				// Matching is by collider name, so scene object names must equal these strings
				// exactly.
				switch(hitObjName)
						{
				
						case "CreditsBtn":
				iTween.MoveTo(creditsMenu,new Vector3(0,0,0),0.5f);
				iTween.MoveTo(mainMenuUi,new Vector3(20,0,0),0.5f);
							break;
		
						case "MoreBtn":
							// Opens an external store page in the browser.
							Application.OpenURL("https://play.google.com/store/apps/developer?id=ExampleStudio");
							break;
					
						case "PlayBtn":
				
				iTween.MoveTo(loadingMenu,new Vector3(0,0,0),0.5f);
				iTween.MoveTo(mainMenuUi,new Vector3(20,0,0),0.5f);

				// Started by name so the coroutine runs while the loading panel slides in.
				StartCoroutine("GamePlay");

							break;

						case "ReviewBtn":
							Application.OpenURL("https://play.google.com/store/apps/developer?id=com.examplestudio.carmadnesscheck");
							break;
				
						case "BackBtn":
				iTween.MoveTo(creditsMenu,new Vector3(20,0,0),0.5f);
				iTween.MoveTo(mainMenuUi,new Vector3(0,0,0),0.5f);
							break;
		
						case "ExitBtn":
							Application.Quit();
							break;
		
						default:
							break;
						}
			
			}

		}

		// The press handler changes only sound and looks; actions wait for release.
		if(Input.GetKeyDown(KeyCode.Mouse0))
		{
			Ray ray = MainCam.ScreenPointToRay(Input.mousePosition);
			

			RaycastHit hit;
	
			if(Physics.Raycast(ray,out hit))
			{
					
				hitObjName = hit.collider.name;

				switch(hitObjName)
				{
						case "CreditsBtn":
							SoundController.Static.PlayClickSound();
							creditsBtnRender.material.mainTexture = creditsBtnTexture[1];
							break;
		
						case "MoreBtn":
							SoundController.Static.PlayClickSound();
							moreBtnRender.material.mainTexture = moreBtnTexture[1];
							break;
						
						case "PlayBtn":
							SoundController.Static.PlayClickSound();
							playBtnRender.material.mainTexture = playBtnTexture[1];
							break;

						case "ReviewBtn":
							SoundController.Static.PlayClickSound();
							reviewBtnRender.material.mainTexture = reviewBtnTexture[1];
							break;
						
						case "BackBtn":
							SoundController.Static.PlayClickSound();
							backBtnRender.material.mainTexture = backBtnTexture[1];
							break;
		
						case "ExitBtn":
							SoundController.Static.PlayClickSound();
							exitBtnRender.material.mainTexture = exitBtnTexture[1];
							break;
		
						default:
							break;
				}
			
			}
		}

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape reloads the menu scene itself.
			Application.LoadLevel("MainMenu");
		}

	}

	/// <summary>
	/// Each texture array needs at least one entry here and two for the pressed state.
	/// </summary>
	void OriginalTextures()
	{
		creditsBtnRender.material.mainTexture = creditsBtnTexture[0];
		moreBtnRender.material.mainTexture = moreBtnTexture[0];
		playBtnRender.material.mainTexture = playBtnTexture[0];
		reviewBtnRender.material.mainTexture = reviewBtnTexture[0];
		backBtnRender.material.mainTexture = backBtnTexture[0];
		exitBtnRender.material.mainTexture = exitBtnTexture[0];
	}

	IEnumerator GamePlay()
	{
		// The three-second pause keeps the loading panel visible before the gameplay scene starts
		// loading in the background.
		yield return new WaitForSeconds(3f);

		Application.LoadLevelAsync("GamePlay");
	}


}
