/*
 * Shows the in-game score and the end-of-round scoreboard. CarController adds to ingameScoreCount
 * and, on a crash, calls finalScoreCaliculations. That method counts finalScoreDispaly from 0 up
 * to the score over one second after a one-second delay, switching the counting sound on and off
 * around it, and slides the menu in after three seconds. Update writes both numbers to their text
 * meshes every frame. It handles the Play Again and Main Menu buttons with a press-then-release
 * pattern.
 */
using UnityEngine;

public class UIController : MonoBehaviour {

	public Camera uiCam;
	
	public string hitObjName;

	public TextMesh ingameScoreText;
	public TextMesh finalScoreText;
	public TextMesh bestScoreText;

	// Ingame
	public int ingameScoreCount;
	public int finalSocreCount;
	public int finalScoreDispaly;

	public static UIController staticInstance;

	public GameObject scoreBoard;
	public GameObject newBestScore;
	public GameObject scoreBoardMenu;
	public GameObject bestScore;
	public GameObject disableIngameScore;

	public Renderer playAgainBtnRender;
	public Renderer MainMenuBtnRender;
	public Texture[] playAgainBtnTexture;
	public Texture[] MainMenuBtnTexture;

	public static System.EventHandler showADD;
	

	void Start () {
		staticInstance = this;

		bestScore.SetActive(true);
		newBestScore.SetActive(false);
	}

	public void finalScoreCaliculations()
	{
		// iTween invokes the callbacks by their string names, so renaming onUpdateCount,
		// playScoreCountingSound or StopScoreCountingSound silently breaks them.
		iTween.ValueTo(gameObject,iTween.Hash("delay",1f,"from",0,"to",ingameScoreCount,"time",1f,"onupdate" , "onUpdateCount", "onstart",
		                                      "playScoreCountingSound","oncomplete","StopScoreCountingSound"));

		iTween.MoveTo(scoreBoardMenu, iTween.Hash("islocal", true,"position",new Vector3(0.7f,-1 ,0),"time",1f,
		                                          "delay" ,3f,"easetype", iTween.EaseType.easeInOutBack));

		ForBestScore();
	}
	void onUpdateCount(int value)
	{
		finalScoreDispaly = value;
	}

	void playScoreCountingSound()
	{
		SoundController.Static.ScoreCountingAudio.volume = 1;
	}

	void StopScoreCountingSound()
	{
		SoundController.Static.ScoreCountingAudio.volume = 0;
	}

	void ForBestScore()
	{
		// Saves the score only when it beats the record; a tie keeps the old record and the badge
		// hidden.
		if(PlayerPrefs.GetInt("bestScore",0) < ingameScoreCount)
		{
			PlayerPrefs.SetInt("bestScore",ingameScoreCount);
			newBestScore.SetActive(true);
			iTween.PunchScale(newBestScore , iTween.Hash("amount" ,new Vector3(0,1,0),"time",3f,"easetype",iTween.EaseType.easeInBounce));
		}
		// Shown every round, whether or not a new best was set.
		bestScoreText.text = "" + PlayerPrefs.GetInt("bestScore",0);

	}
	

	void Update () {

		// Holding D wipes all saved PlayerPrefs, including the best score.
		if(Input.GetKey(KeyCode.D))
		{
			PlayerPrefs.DeleteAll();
		}

		ingameScoreText.text = "Score : " + ingameScoreCount;
		finalScoreText.text = finalScoreDispaly.ToString();
	


// One ray is built per frame and shared by the press and release checks.
Ray ray = uiCam.ScreenPointToRay(Input.mousePosition);

RaycastHit hit;

		if(Input.GetKeyUp(KeyCode.Mouse0))
		{
			// Restores both buttons before acting, so a press released elsewhere still resets
			// them.
			OriginalTextures();
			if(Physics.Raycast(ray,out hit))
			{
				
				hitObjName = hit.collider.name;
				
				switch(hitObjName)
				{

				case "PlayAgainBtn":
					Application.LoadLevel("GamePlay");
					break;
					
				case "MainMenuBtn":
					Application.LoadLevel("MainMenu");
					break;


					
				default:
					break;
				}
				
			}
			
			
		}

		if(Input.GetKeyDown(KeyCode.Mouse0))
		{
			if(Physics.Raycast(ray,out hit))
			{
				
				hitObjName = hit.collider.name;
				
				switch(hitObjName)
				{

				case "PlayAgainBtn":
					SoundController.Static.PlayClickSound();
					playAgainBtnRender.material.mainTexture = playAgainBtnTexture[1];
					break;

				case "MainMenuBtn":
					SoundController.Static.PlayClickSound();
					MainMenuBtnRender.material.mainTexture = MainMenuBtnTexture[1];
					break;
					
				
					
				default:
					break;
				}
				
			}
		}

	}

	void OriginalTextures()
	{
		playAgainBtnRender.material.mainTexture = playAgainBtnTexture[0];
		MainMenuBtnRender.material.mainTexture = MainMenuBtnTexture[0];
	}
}
