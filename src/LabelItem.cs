using System;
using UnityEngine;

/// <summary>
/// One SetUIString entry: the object whose labels are filled and the eUIString member name.
/// </summary>
[Serializable]
public class LabelItem
{
	public GameObject LabelObject;
	public string eUIStringType;
}
