// Stands in for the highlighting component (HighlightableObject): nothing is drawn, so turning the outline on or off does nothing.
using UnityEngine;

public class HighlightableObject : MonoBehaviour
{
	public void ConstantOn(Color color) { }
	public void ConstantOff() { }
}
