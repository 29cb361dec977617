/*
 * Holds two UIInput references, and its Start and Update methods do nothing.
 */
using UnityEngine;

public class ScenePush : MonoBehaviour {

	public UIInput input_ID;
	public UIInput input_Alert;

	void Start () {
	
	}
	
	
	void Update () {
	
	}
}
