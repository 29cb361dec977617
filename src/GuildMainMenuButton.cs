/*
 * Tags a guild menu button with a GuildPopupMenu.MenuType value set in the inspector.
 */
using UnityEngine;

public class GuildMainMenuButton : MonoBehaviour
{
	public GuildPopupMenu.MenuType grade;
}
