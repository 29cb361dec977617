using UnityEngine;

/// <summary>
/// Holds the stage info for one dungeon entry in the stage scroll list.
/// </summary>
public class ScrollItemDungeon : MonoBehaviour {
    public StageInfo info = null;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
