/*
 * On Awake, scales the attached UITexture's width by 16:9 over the screen's width/height ratio,
 * truncating to an int. A 4:3 screen gives a factor of about 1.333; height is untouched.
 */
using UnityEngine;

public class UnRatio_Texture : MonoBehaviour 
{
	// Use this for initialization
	void Awake () 
    {
        UITexture texture = GetComponent<UITexture>();
        if(texture != null)
        {
            float aspect = 16 / 9.0f;
            float platform_aspect = (float)Screen.width / (float)Screen.height;
            float magic = aspect / platform_aspect;
            int width = texture.width;
            width = (int)(width * magic);
            
            texture.SetDimensions(width, texture.height);
        }
    }
	
}
