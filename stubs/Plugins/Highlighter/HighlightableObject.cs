// Stands in for the highlighting component (HighlightableObject): nothing is drawn; it keeps whether the constant highlight is on and its colour.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
	public bool constantOn;
	public Color constantColor;

	public void ConstantOn(Color color) { constantOn = true; constantColor = color; }
	public void ConstantOff() { constantOn = false; }
}
