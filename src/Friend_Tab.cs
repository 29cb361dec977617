/*
 * Holds only a tab number, set from outside, for a friend-list tab.
 */
using UnityEngine;

public class Friend_Tab : MonoBehaviour {

	public int tabID;

}
