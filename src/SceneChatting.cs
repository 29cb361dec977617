using UnityEngine;

public class SceneChatting : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns to whichever scene the framework recorded as previous.
	/// </summary>
	public void GotoMain()
	{
		GameFramework.Instance.GotoPrevScene();
	}
}
