/*
 * Picks which forced main-screen tutorial step to run from locally stored tutorial flags, then
 * shows it in an instantiated guide popup. TutorialStap chooses the step and reports finished
 * steps to the server. StartTutorial uses up the global pending flag and builds the popup for that
 * step. NextTutorial reports the step and hides the popup. StepNum is shared by these calls, so
 * TutorialStap must run before StartTutorial.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMainTutorial : MonoBehaviour {

	public List<GameObject> tutorialPointButton_01;
	public List<GameObject> tutorialPointButton_03;
	public List<GameObject> tutorialPointButton_04;
	public List<GameObject> tutorialPointButton_05;
	public List<GameObject> tutorialPointButton_06;

	TutorialType StepNum;
	
	#region Tutorial
	public GameObject m_guide;
	GameResultGuide tutorial_guide;

	void Start () {
		// Count serves as a no-step value until TutorialStap picks one, and StartTutorial's switch
		// has no case for it.
		StepNum = TutorialType.Count;
	}

	public bool TutorialStap(){
		if( !RecvGlobalValue.g_TutorialStap )
			return false;

		// Each check pairs a main step that has not started with an in-game step that has. Matches
		// for 01 and 03 record and report the step without returning, so a later match overwrites
		// StepNum. A match for 06 returns true.
		if(  !LocalDataUtil.TutorialStart(TutorialType.ForceMain_01) && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01) ){
			StepNum = TutorialType.ForceMain_01;
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)StepNum, null);
		}
		if(  !LocalDataUtil.TutorialStart(TutorialType.ForceMain_03) && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_03)){
			StepNum = TutorialType.ForceMain_03;
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)StepNum, null);
		}
		if(  !LocalDataUtil.TutorialStart(TutorialType.ForceMain_06) && LocalDataUtil.TutorialStart(TutorialType.ForceInGame_06)){
			StepNum = TutorialType.ForceMain_06;
			return true;
		}

		
		return false;
	}

	public void StartTutorial() {

		// The pending flag is cleared first, so TutorialStap returns false on later calls even
		// when no popup gets built.
		RecvGlobalValue.g_TutorialStap = false;
		switch( StepNum ) {
		case TutorialType.ForceMain_03:
			if(  !LocalDataUtil.TutorialStart(TutorialType.HeroStatus) )
				StartTutorialSet( tutorialPointButton_03, eGameMessage.MESSAGE_TUTORIAL_HEROSTART, false );
			break;
		case TutorialType.ForceMain_05:
			if(  !LocalDataUtil.TutorialStart(TutorialType.PVP) )
				StartTutorialSet( tutorialPointButton_05, eGameMessage.MESSAGE_TUTORIAL_PVPSTART, true );
			break;
		case TutorialType.ForceMain_06:
			break;
		}
	}

	void StartTutorialSet( List<GameObject> tutorialPointButton, eGameMessage eGMSG , bool bLeft) {
		List<TutorialProgress> tutorialList = new List<TutorialProgress> ();
		GameObject PopGuide = (GameObject)Instantiate (m_guide);
		// Setting parent keeps the world scale, so the local scale is reset to one under the
		// anchor.
		PopGuide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		PopGuide.transform.localScale = Vector3.one;
		tutorial_guide = PopGuide.GetComponent<GameResultGuide> ();

		// There is one progress entry per button, carrying its index, the message start index and
		// the player's nickname. The model built for index 1 gets isDimmed.
		for( int i = 0; i < tutorialPointButton.Count; i++ ) {
			TutorialProgress tutorialModel = new TutorialProgress();
			
			tutorialModel.TutorialIndex = i;
			
			tutorialModel.button_Background = tutorialPointButton[i];
			
			//메세지 입력
			tutorialModel.startDefineIndex = (int)eGMSG;
			tutorialModel.wildCard_name = RecvGlobalValue.g_strUserNickName;
			tutorialList.Add( tutorialModel );
			if(i == 1){
				tutorialModel.isDimmed = true;
			}
		}
		// The guide starts at entry 0 with no completion callback.
		tutorial_guide.SetTutorialProgress ( tutorialList ,0 ,StepNum, null) ;
	}


	
	public void NextTutorial() {
		// Returns without doing anything when StartTutorialSet never ran.
		if( tutorial_guide == null )	return;
		CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)StepNum, null);
		tutorial_guide.SetObjectLayerDefault(null);
		tutorial_guide.HideTutorial();
	}

	#endregion
	
}
