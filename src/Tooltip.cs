/*
 * Keeps one scene-wide set of tooltip popups. The static Show and Hide calls forward to the
 * instance registered in Awake, and do nothing when there is none. _Show picks a prefab by Type,
 * creates one or two TooltipItem popups under this object with the same UIPanel depth, and stores
 * them in tooltipItems. _Hide removes every popup sharing a depth, so a main and sub popup shown
 * together close together. After each change, _UpdateTooltipItemCollider decides which popups can
 * be clicked, and the framework panel is opened with the first popup and closed when the list
 * empties.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tooltip : MonoBehaviour {

	public enum Position
	{
		Main,
		Sub,
		Center,
	}

	public enum Type
	{
		Default,
		Skill,
		Character,
		ItemEtc,
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; while it is null, the static Show and Hide return
	/// without effect.
	/// </summary>
	static Tooltip instance;
	static int depth;

	static float MAIN_TOOLTIP_MOVE_VALUE = 164.6f;

	public TooltipItem defaultItemPrefab;
	public TooltipItem skillItemPrefab;
	public TooltipItem characterItemPrefab;

	public TooltipItem itemEtcPrefab;

	public Vector3 mainItemPosition = new Vector3( 0, 290.570f, 0 );
	public Vector3 subItemPosition = new Vector3( -516.7900f, 290.570f, 0 );

	public Vector3 centerItemPosition = new Vector3( 0, 273.400f, 0 );

	[System.NonSerialized] public List<TooltipItem> tooltipItems;

	private CharKey charKey;

	public static Tooltip Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
		tooltipItems = new List<TooltipItem>();
	}

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Before the popups are built, the main info is flagged to show a sell price and the sub info
	/// is flagged not to. Any failure inside _Show is silent to the caller.
	/// </summary>
	public static void Show(TooltipInfo mainTooltipInfo, TooltipInfo subTooltipInfo = null, Type type = Type.Default, bool flipHorizontal = false)
	{
		if (instance == null) return;

		if( mainTooltipInfo != null ) 
			mainTooltipInfo.bSellPrice = true;

		if( subTooltipInfo != null ) 
			subTooltipInfo.bSellPrice = false;

		instance._Show( mainTooltipInfo, subTooltipInfo, type, flipHorizontal );
	}

	public static void Hide(TooltipItem item = null)
	{
		if (instance == null) return;
		instance._Hide(item);
	}

	bool _Show(TooltipInfo mainTooltipInfo, TooltipInfo subTooltipInfo = null, Type type = Type.Default, bool flipHorizontal = false)
	{
		if (mainTooltipInfo == null)
			return false;

		// The framework panel is registered only when the first popup opens; _Hide closes it when
		// the last one is removed.
		if( tooltipItems.Count <= 0 )
			GameFramework.Instance.Panel_add( gameObject );

		// Each pass takes the larger of the running value and the item's depth, plus one, so the
		// result is above every current depth. Example: two items at depth 3 give 4, then 5.
		int depth = 0;
		foreach (TooltipItem tooltipItem in tooltipItems)
		{
			depth = Mathf.Max(depth, tooltipItem.GetComponent<UIPanel>().depth) + 1;
		}

		TooltipItem mainTooltipItem = null;
		TooltipItem subTooltipItem = null;

		if( type == Type.Character )
		{
			mainTooltipItem = _CreateTooltipItem( type, Position.Center, depth, true );

			if( mainTooltipItem == null )
				return false;

			mainTooltipItem.Show( mainTooltipInfo );
		}
		else
		{
			// flipHorizontal swaps the slots taken by the main and sub popups. The main popup
			// keeps its Sprite child active only when there is no sub popup, and the sub popup is
			// always created with it active.
			mainTooltipItem = _CreateTooltipItem( type, flipHorizontal == false ? Position.Main : Position.Sub, depth,
				subTooltipInfo == null );

			if (mainTooltipItem == null)
				return false;

			mainTooltipItem.Show( mainTooltipInfo );

			if (subTooltipInfo != null)
			{
				subTooltipItem = _CreateTooltipItem( type, flipHorizontal == false ? Position.Sub : Position.Main, depth );

				if( subTooltipItem != null )
				{
					subTooltipItem.Show( subTooltipInfo );

					TooltipItem movedTooltipItem = flipHorizontal == false ? mainTooltipItem : subTooltipItem;
					Vector3 tempVec = movedTooltipItem.transform.localPosition;
					// Only x is moved so the popup at the main position slides aside to make room for
					// the other popup; y and z keep the prefab position.
					tempVec.x = MAIN_TOOLTIP_MOVE_VALUE;
					movedTooltipItem.transform.localPosition = tempVec;
				}
			}
		}

		// Collider..
		_UpdateTooltipItemCollider();
	
		// Check Touturial Flag

		if( RecvGlobalValue.g_bIsTutorial )
		{
			// During the tutorial, a successful show advances the scene's GameResultGuide, if one
			// exists.
			GameResultGuide gameResultGuide = FindObjectOfType( typeof( GameResultGuide ) ) as GameResultGuide;

			if( gameResultGuide != null ) 
			{
				gameResultGuide.NextTutorial();		
			}
		}

		return true;
	}

	void _Hide(TooltipItem item = null)
	{
		if (tooltipItems.Count <= 0) 
			return;

		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CANCEL1, false ); 

		if( item == null )
			item = tooltipItems[ tooltipItems.Count - 1 ];

		int depth = item.GetComponent<UIPanel>().depth;

		List<TooltipItem> removeTooltipItems = new List<TooltipItem>();
		foreach (TooltipItem relatedTooltipItem in tooltipItems)
		{
			// Matching on depth removes the whole group that one _Show call created. Null entries,
			// whose objects were already destroyed, are pruned in the same pass; the removals are
			// collected first because the list cannot change while it is enumerated.
			if (relatedTooltipItem == null || relatedTooltipItem.GetComponent<UIPanel>().depth == depth)
			{
				removeTooltipItems.Add(relatedTooltipItem);
			}
		}

		foreach (TooltipItem tooltipItem in removeTooltipItems)
		{
			if (tooltipItem != null)
			{
                Destroy(tooltipItem.gameObject);
			}
			tooltipItems.Remove(tooltipItem);
		}

		_UpdateTooltipItemCollider();

		if( tooltipItems.Count <= 0 )
			GameFramework.Instance.Panel_close( "remove", PanelType.None );
	}

	/// <summary>
	/// Returns null when the Type has no prefab assigned or instantiation fails. Otherwise, the
	/// popup is parented to this object, placed, given the depth and added to tooltipItems.
	/// </summary>
	TooltipItem _CreateTooltipItem(Type type, Position position, int depth, bool bShowDimmed = true)
	{
		TooltipItem tooltipItemPrefab = null;

		switch (type)
		{
			case Type.Default:
				tooltipItemPrefab = defaultItemPrefab;
				break;
			case Type.Skill:
				tooltipItemPrefab = skillItemPrefab;
				break;
			case Type.Character:
				tooltipItemPrefab = characterItemPrefab;
				break;
			case Type.ItemEtc:
				tooltipItemPrefab = itemEtcPrefab;
				break;
		}

		if (tooltipItemPrefab == null) return null;

		TooltipItem tooltipItem = Instantiate(tooltipItemPrefab) as TooltipItem;
		if (tooltipItem == null) return null;

		tooltipItem.transform.parent = this.transform;
		tooltipItem.transform.localPosition = GetPosition(position);

		tooltipItem.GetComponent<UIPanel>().depth = depth;

		// Turning dimming off deactivates the first descendant named Sprite found by the recursive
		// search.
		if (bShowDimmed == false)
		{
			Transform spriteTransform = GameUtil.FindChildRecursiveType<Transform>(tooltipItem.transform, "Sprite");
			if (spriteTransform != null)
			{
				spriteTransform.gameObject.SetActive(false);
			}
		}

		tooltipItems.Add(tooltipItem);

		return tooltipItem;
	}

	Vector3 GetPosition(Position positionType)
	{
		Vector3 position = Vector3.zero;

		switch (positionType)
		{
			case Position.Main:
				position = mainItemPosition;
				break;
			case Position.Sub:
				position = subItemPosition;
				break;
			case Position.Center:
				position = centerItemPosition;
				break;
		}

		return position;
	}

	void _UpdateTooltipItemCollider()
	{
		int minDepth = int.MaxValue;

		foreach (TooltipItem tooltipItem in tooltipItems)
		{
			minDepth = Mathf.Min(minDepth, tooltipItem.GetComponent<UIPanel>().depth);
		}

		foreach (TooltipItem tooltipItem in tooltipItems)
		{
			// Only popups at the lowest depth keep their direct Sprite child's collider enabled.
			// Several popups can share that depth, so a main/sub pair stays clickable together.
			// Example: depths 2, 2 and 3 enable the two at 2.
			bool isTopTooltipItem = tooltipItem.GetComponent<UIPanel>().depth == minDepth;
			tooltipItem.transform.Find("Sprite").collider.enabled = isTopTooltipItem;
		}
	}
}
