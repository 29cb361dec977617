/*
 * On Awake, multiplies the attached UISprite's width by (16/9) divided by the screen aspect,
 * truncates it and keeps the height. A 1000-wide sprite on a 4:3 screen becomes 1333 wide; on 16:9
 * it is unchanged.
 */
using UnityEngine;

public class UnRatio_Sprite : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite != null)
        {
            float aspect = 16 / 9.0f;
            float platform_aspect = (float)Screen.width / (float)Screen.height;
            float magic = aspect / platform_aspect;
            int width = sprite.width;
            width = (int)(width * magic);
            
            sprite.SetDimensions(width, sprite.height);
        }
    }
	
}
