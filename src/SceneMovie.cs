/*
 * Chooses between playing the intro movie right away and first showing a scenario guide, based on
 * whether the first in-game tutorial has started. On a first run, Start builds the guide and
 * SetScenario gives it a callback that starts the movie coroutine. Otherwise the movie plays at
 * once. Either way, PlayStreamingVideo ends by loading nextScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SceneMovie : MonoBehaviour {

	/// <summary>
	/// It is static, so the value Start chooses is the one PlayStreamingVideo loads.
	/// </summary>
	public static string nextScene = "SceneCharSelect_2D";

	string videoPath;

	GameObject Group_Scenario;
	bool isSetTutorial = false;

	#region for TEST
	public GameObject m_guide;
	GameResultGuide tutorial_guide;
	List<TutorialProgress> tutorialList;
	public List<GameObject> tutorialPointButton;
	
	#endregion
	
	public UIAtlas characterAtlas;

	GameObject Texture_Background;
	GameObject playMovieLabel;

	void Start () {
		Group_Scenario = GameObject.Find("Group_Scenario");
		Texture_Background = GameObject.Find("ThemeBackGround");
		playMovieLabel = GameObject.Find("Label_PlayMovie");
		if(playMovieLabel != null)
		{
			playMovieLabel.SetActive(false);
		}
		Group_Scenario.SetActive(false);
		
		videoPath = "Intro.mp4";
		videoPath = "http://media.example/movie/Android/Intro.mp4";

		bool isFirst = !LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01);
		if( isFirst ) {
			// A player who already has characters skips character selection and goes to the main
			// scene.
			if(RecvGlobalValue.g_iRecvCharCount > 0){
				nextScene = SceneMain.sceneName;
			}else{
				nextScene = "SceneCharSelect_2D";
			}
			Group_Scenario.SetActive(true);
			Texture_Background.SetActive(true);

				tutorialList = new List<TutorialProgress> ();
				GameObject PopGuide = (GameObject)Instantiate (m_guide);
				PopGuide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
				PopGuide.transform.localScale = Vector3.one;
				tutorial_guide = PopGuide.GetComponent<GameResultGuide> ();
				tutorial_guide.CharSelect_New_Atlas = characterAtlas;
				SetScenario ();

		}else{
			nextScene = SceneMain.sceneName;
			StartCoroutine( PlayStreamingVideo(videoPath) );
		}
	}

    #region PLAY_VIDEO_FILE
    IEnumerator PlayStreamingVideo(object URL)
	{
		Texture_Background.SetActive(false);
		// On handheld devices Unity pauses while a full-screen movie plays, so the scene change
		// after the frame wait runs once playback returns.
		Handheld.PlayFullScreenMovie((string)URL, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
		yield return new WaitForEndOfFrame();


		GameFramework.Instance.GotoScene(nextScene, false, false);
	}
	#endregion


	void SetScenario(){
		// This guard stops a repeat call from adding a second set of entries to tutorialList.
		if(isSetTutorial) return; 
		
		for( int i = 0; i < tutorialPointButton.Count; i++ ) {
			TutorialProgress tutorialModel = new TutorialProgress();
			
			tutorialModel.TutorialIndex = i;
			tutorialModel.startDefineIndex = 629;
			tutorialModel.button_Background = tutorialPointButton[i];

			// The sprite index for buttons 0 to 3 runs 1, 2, 3, 1, and any later button keeps the
			// model's default.
			switch(i)
			{
			case 0:
				tutorialModel.CharacterSpriteIndex = 1;
				break;
			case 1:
				tutorialModel.CharacterSpriteIndex = 2;
				break;
			case 2:
				tutorialModel.CharacterSpriteIndex = 3;
				break;
			case 3:
				tutorialModel.CharacterSpriteIndex = 1;
				break;
			}
			tutorialModel.isDimmed = false;
			tutorialList.Add( tutorialModel );
		}
		// StartMovie is passed as the guide's callback, which links the scenario to the movie.
		tutorial_guide.SetTutorialProgress ( tutorialList, 0 , TutorialType.ForceMain, StartMovie );
		isSetTutorial = true;
	}

	void StartMovie()
	{
		StartCoroutine (PlayStreamingVideo (videoPath));
	}
}
