using UnityEngine;


public class Warnning : MonoBehaviour {
   
    private UISprite backSprite;
	// Use this for initialization
	void Start () {    
        backSprite = GetComponent<UISprite>();
    }
	
	// Update is called once per frame
	void Update () {
        if (GameManager.instance == null)
            return;

        // Visibility follows the warning state every frame. With no game manager, the sprite keeps
        // its last state.
        backSprite.enabled = GameManager.instance.IsWarnningTime() ;
    }
}
