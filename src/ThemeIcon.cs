/*
 * Plain data holder pairing a DungeonType value with a Unity Transform reference.
 */
using UnityEngine;

public class ThemeIcon
{
	public DungeonType dungeonType;
	public UnityEngine.Transform themeIcon;
}
