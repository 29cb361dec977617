/*
 * Shows a collapsible menu of battle-strategy buttons. When collapsed, only the current strategy's
 * button is visible at the grid origin, next to an expand button. Expanding tweens the other
 * buttons downward, and picking one reports it to the game panel and tweens everything back.
 * battleStrategy holds the enum's default value until the player chooses one.
 */
using UnityEngine;

public class GuildWarCommand : MonoBehaviour {
	
	UIGrid commandGrid;
	UIButton[] commandButtons;
	UIButton expandButton;
	BattleStrategy battleStrategy;
	bool isExpanded;
	
	void Awake() {
		Transform Grid_Command = transform.Find("Grid_Command");
		
		commandGrid = Grid_Command.GetComponent<UIGrid>();
		// The array is indexed by BattleStrategy value, so its size is the Count member.
		commandButtons = new UIButton[(int)BattleStrategy.Count];
		commandButtons[(int)BattleStrategy.Default] = Grid_Command.Find("Button_Default").GetComponent<UIButton>();
		commandButtons[(int)BattleStrategy.Guard] = Grid_Command.Find("Button_Guard").GetComponent<UIButton>();
		commandButtons[(int)BattleStrategy.StandBy] = Grid_Command.Find("Button_StandBy").GetComponent<UIButton>();
		commandButtons[(int)BattleStrategy.TowerAttack] = Grid_Command.Find("Button_TowerAttack").GetComponent<UIButton>();
		commandButtons[(int)BattleStrategy.TargetAttack] = Grid_Command.Find("Button_TargetAttack").GetComponent<UIButton>();
		
		expandButton = transform.Find("Button_Expand").GetComponent<UIButton>();
	}
	
	void Start() {
		for(int i = 0; i < (int)BattleStrategy.Count; ++i) {
			UIButton button = commandButtons[i];
			
			button.gameObject.SetActive(i == (int)battleStrategy);
			button.transform.localPosition = Vector3.zero;
			
			TweenPosition tweenPosition = button.gameObject.AddComponent<TweenPosition>();
			// From and to both start at the origin. OnClickExpand sets the real target.
			tweenPosition.from = tweenPosition.to = button.transform.localPosition;
			tweenPosition.duration = 0.2f;
			// The offset component is removed so that only the tween moves the button's position.
			Destroy(button.GetComponent<UIButtonOffset>());
			
			// Only button 0 gets the finish callback. After an expand it leaves all buttons shown,
			// and after a collapse it hides the non-current ones.
			if(i == 0) {
				tweenPosition.SetOnFinished(OnAnimationFinished);
			}
		}
		expandButton.gameObject.SetActive(true);
	}
	
	void OnAnimationFinished() {
		for(int i = 0; i < (int)BattleStrategy.Count; ++i) {
			commandButtons[i].gameObject.SetActive(isExpanded || i == (int)battleStrategy);
		}
	}
	
	public void OnClickExpand() {
		isExpanded = true;
		int current = 0;
		for(int i = 0; i < (int)BattleStrategy.Count; ++i) {
			commandButtons[i].gameObject.SetActive(true);
			TweenPosition tweenPosition = commandButtons[i].gameObject.GetComponent<TweenPosition>();
			// The current strategy stays at 0, and the others take 1, 2, 3 and so on cells down in
			// index order. With the current one at index 2, indices 0, 1, 3 and 4 go 1, 2, 3 and 4
			// cells down.
			tweenPosition.to = Vector3.down * commandGrid.cellHeight * (i == (int)battleStrategy ? 0 : ++current);
			tweenPosition.PlayForward();
		}
		expandButton.gameObject.SetActive(false);
	}
	
	public void OnClickBattleStrategy(UIButton button) {
		// A click on any button while collapsed only expands the menu.
		if(!isExpanded) {
			OnClickExpand();
			return;
		}
		
		isExpanded = false;
		// The new strategy comes from the ButtonIndex on the clicked button. PlayReverse returns
		// every button to the origin.
		battleStrategy = (BattleStrategy)button.GetComponent<ButtonIndex>().index;
		GameManager.instance.m_gamePanel.SetBattleStrategy((int)battleStrategy);
		foreach(UIButton button2 in commandButtons) {
			button2.gameObject.SetActive(true);
			button2.GetComponent<TweenPosition>().PlayReverse();
		}
		
		expandButton.gameObject.SetActive(true);
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
	}
}
