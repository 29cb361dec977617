/*
 * Puts the given atlas and sprite name on the child named Sprite_Mark, and does nothing when that
 * child is missing.
 */
using UnityEngine;

public class GuildMarkItem : MonoBehaviour
{
	public int MarkID;
	
	public void Set(UIAtlas atlas, string spriteName)
	{
		Transform markTransform = transform.FindChild("Sprite_Mark");
		if(markTransform != null)
		{
			markTransform.GetComponent<UISprite>().atlas = atlas;
			markTransform.GetComponent<UISprite>().spriteName = spriteName;
		}
	}
}
