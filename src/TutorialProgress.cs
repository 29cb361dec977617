/*
 * Holds the data for one tutorial step, built into lists for GameResultGuide.SetTutorialProgress.
 * The button, dimming, guide and finger flags default to on unless a step overrides them.
 */
using UnityEngine;


public class TutorialProgress
{
	public int TutorialIndex = 0;
	public GameObject button_Background = null;
	public int startDefineIndex = 0;
	public bool isMessageTop = false;
	public int ExitTutorialType = 0;
	public int CharacterSpriteIndex = 0;
	public NextFuncHandler nextStepFunc = null;
	public bool isButton = true;
	public bool isLeft = false;

	// TS에서 사용하는 텍스쳐 이름을 추가 했음. 다른곳에서 사용하기를 원하면
	// 자유롭게 사용해도 무방함.	
	public bool isShowNotice = false;
	public string wildCard_name = "";
	public bool isDimmed = true;

	public bool isGuideActive = true;
	public bool isFinger = true;
	public bool isViewFinger = true;
	public string strNoticeTextureName = "";

	
}
