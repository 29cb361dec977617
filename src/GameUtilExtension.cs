using UnityEngine;

// Extension-call forms of GameUtil's helpers, as transform.FindChildRecursiveType<T>(path) and text.GetLineFeed().
public static class GameUtilExtension
{
    public static T FindChildRecursiveType<T>(this Transform parent, string str_address) where T : Component
    {
        return GameUtil.FindChildRecursiveType<T>(parent, str_address);
    }

    public static string GetLineFeed(this string originString)
    {
        return GameUtil.GetLineFeed(originString);
    }
}
