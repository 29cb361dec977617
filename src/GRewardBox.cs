/*
 * Holds an image sprite and two labels assigned in the Inspector, with no behavior.
 */
using UnityEngine;

public class GRewardBox : MonoBehaviour
{
    public UISprite _Image;
    public UILabel _Label;

    public UILabel _Label2;
}
