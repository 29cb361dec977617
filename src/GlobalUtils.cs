using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Shared helpers: base64 text of the server packets, server clock, layers, model tints and
/// screen ratio.
/// </summary>
public class GlobalUtils
{
	// Ambient flashes of an entity: hit, selection and mana absorb.
	public static Color g_kDamageColor			= new Color(0.6f, 0.0f, 0.0f, 1.0f);
	public static float g_fDamageColorDuration	= 0.1f;
	public static Color g_kChoiseColor			= new Color(0.4f, 0.4f, 0.4f, 1.0f);
	public static float g_fChoiseColorDuration	= 0.2f;
	public static Color g_kManaColor			= new Color(0.0f, 0.2f, 0.6f, 1.0f);
	public static float g_fManaColorDuration	= 0.2f;

	// UICamera.genericEventHandler saved while a ClippingScrollView takes it over.
	public static GameObject g_kOldgenericEventHandler = null;

	const string AMBIENT_COLOR_PROPERTY	= "_AmbientColor";
	const string PATTERN_COLOR_PROPERTY	= "_PatternColor";

	// Art is laid out for a 16:9 screen.
	const float DEFAULT_SCREEN_RATIO	= 16.0f / 9.0f;

	public static string Base64Incoding(string strText)
	{
		if (string.IsNullOrEmpty(strText))
			return string.Empty;

		return Convert.ToBase64String(Encoding.UTF8.GetBytes(strText));
	}

	/// <summary>
	/// Text that is not base64 comes back as it was.
	/// </summary>
	public static string Base64Decoding(string strBase64)
	{
		if (string.IsNullOrEmpty(strBase64))
			return string.Empty;

		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(strBase64));
		}
		catch (FormatException e)
		{
			Debug.LogError("Base64Decoding : " + e.ToString());
			return strBase64;
		}
	}

	/// <summary>
	/// Server time: the login time the server sent (shifted by later clock corrections) plus the
	/// real time since then. Before a login, and with bServerTime false, the device clock.
	/// </summary>
	public static DateTime GetNowTime(bool bServerTime = true)
	{
		if (!bServerTime || RecvGlobalValue.g_tUserLoginTime == default(DateTime))
			return DateTime.Now;

		double dElapsedSec = Time.realtimeSinceStartup - RecvGlobalValue.g_dAppStartToLoginTotalMillies;
		return RecvGlobalValue.g_tUserLoginTime.AddSeconds(dElapsedSec);
	}

	/// <summary>
	/// "year month day hour minute" with the FROM1..5 (start) or TO1..5 (end) local strings after
	/// each number.
	/// </summary>
	public static string SetDataTimeString(DateTime kTime, bool bStart)
	{
		eLocalString eFirst = bStart ? eLocalString.LOCAL_MESSAGE_TEMPCLOSE_FROM1 : eLocalString.LOCAL_MESSAGE_TEMPCLOSE_TO1;
		int[] arrValue = { kTime.Year, kTime.Month, kTime.Day, kTime.Hour, kTime.Minute };

		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < arrValue.Length; i++)
		{
			sb.Append(arrValue[i].ToString(i == 0 ? "D4" : "D2"));
			sb.Append(StringManager.GetLocalString(eFirst + i));
		}
		return sb.ToString();
	}

	/// <summary>
	/// True when the account is linked to any channel (Facebook, Google+, Game Center, or the
	/// publisher's own account).
	/// </summary>
	public static bool IsChannelingOfAll()
	{
		NMChannel[] arrChannel = { NMChannel.Facebook, NMChannel.GooglePlus, NMChannel.AppleGameCenter, NMChannel.EveryFenreto };

		for (int i = 0; i < arrChannel.Length; i++)
		{
			if (!string.IsNullOrEmpty(NMSDKPlugin.instance.GetCID(arrChannel[i])))
				return true;
		}
		return false;
	}

	/// <summary>
	/// Children are taken off the parent first, so a grid repositioned in the same frame no
	/// longer counts them.
	/// </summary>
	public static void DeleteAllChild(Transform parent)
	{
		if (parent == null)
			return;

		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Transform child = parent.GetChild(i);
			child.parent = null;
			GameObject.Destroy(child.gameObject);
		}
	}

	public static void SetLayer(GameObject obj, int iLayer)
	{
		if (obj != null)
			SkillFocusManager.ChangeLayersRecursively(obj.transform, iLayer);
	}

	public static void SetAmbientColor(Transform trans, Color kColor)
	{
		SetMaterialColor(trans, AMBIENT_COLOR_PROPERTY, kColor);
	}

	// Tint of the attribute pattern on a model.
	public static void SetPatternColor(Transform trans, Color kColor)
	{
		SetMaterialColor(trans, PATTERN_COLOR_PROPERTY, kColor);
	}

	private static void SetMaterialColor(Transform trans, string strProperty, Color kColor)
	{
		if (trans == null)
			return;

		foreach (Renderer render in trans.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material mat in render.materials)
			{
				if (mat != null && mat.HasProperty(strProperty))
					mat.SetColor(strProperty, kColor);
			}
		}
	}

	/// <summary>
	/// Binds each material of the model again to the shader of the same name, as models from
	/// bundles lose the link to the built-in shaders.
	/// </summary>
	public static void ShaderRefresh(Transform trans)
	{
		if (trans == null)
			return;

		foreach (Renderer render in trans.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material mat in render.materials)
			{
				if (mat == null || mat.shader == null)
					continue;

				Shader shader = Shader.Find(mat.shader.name);
				if (shader != null)
					mat.shader = shader;
			}
		}
	}

	/// <summary>
	/// How much taller than 16:9 the screen is; 1 on a 16:9 or wider screen, 1.33 on 4:3.
	/// </summary>
	public static float GetScreenHeightGapRatio()
	{
		float fScreenRatio = (float)Screen.width / (float)Screen.height;
		float fRatio = DEFAULT_SCREEN_RATIO / fScreenRatio;

		return (fRatio < 1.0f) ? 1.0f : fRatio;
	}

	public static void SetSpriteHeightFromDefaultScreenGap(UISprite sprite)
	{
		if (sprite == null)
			return;

		sprite.SetDimensions(sprite.width, (int)(sprite.height * GetScreenHeightGapRatio()));
	}
}
