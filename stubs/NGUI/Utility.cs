// Stand-in for the NGUI toolkit's helpers: NGUITools, NGUIMath, NGUIText (a fixed glyph model), Localization and BetterList.
using System;
using System.Text;
using UnityEngine;

public class BetterList<T>
{
	public T[] buffer = new T[8];
	public int size = 0;

	public T this[int i] { get { return buffer[i]; } }

	public void Add(T item)
	{
		if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		Attach(parent, go);
		return go;
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (go == null || parent == null) return;
		Transform t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true))
			depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		int depth = CalculateNextDepth(go);
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite sprite = child.AddComponent<UISprite>();
		sprite.depth = depth;
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & mask) != 0) return cam;
		foreach (Camera c in Camera.allCameras)
			if (c != null && (c.cullingMask & mask) != 0) return c;
		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i)
			SetLayer(t.GetChild(i).gameObject, layer);
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// Bounds of the widgets under trans, in trans's own space.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			Vector4 d = w.drawingDimensions;
			Vector3[] corners = { new Vector3(d.x, d.y, 0f), new Vector3(d.x, d.w, 0f), new Vector3(d.z, d.w, 0f), new Vector3(d.z, d.y, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 v = trans.InverseTransformPoint(w.transform.TransformPoint(c));
				vMin = Vector3.Min(vMin, v);
				vMax = Vector3.Max(vMax, v);
				any = true;
			}
		}
		return any ? new Bounds((vMin + vMax) * 0.5f, vMax - vMin) : new Bounds(Vector3.zero, Vector3.zero);
	}
}

// Text is laid out with a fixed glyph model: a narrow glyph is half the font size wide, a wide (Hangul, CJK) glyph
// the full size; lines are fontSize apart, the first line's top at y = 0 and lines going down.
public static class NGUIText
{
	public static int fontSize = 16;
	public static float rectWidth = 1000000f;
	public static int maxLines = 0;

	delegate void GlyphVisitor(int index, float x, int line, float width);

	static float GlyphWidth(char ch) { return ch >= 0x1100 ? fontSize : Mathf.Round(fontSize * 0.5f); }

	// Length of the markup tag starting at index ([b], [-], [ff0000], [url=...], [/url] ...), or 0.
	static int ParseSymbol(string text, int index)
	{
		if (text[index] != '[') return 0;
		int close = text.IndexOf(']', index);
		if (close < 0) return 0;
		string s = text.Substring(index + 1, close - index - 1);
		if (s.StartsWith("/")) s = s.Substring(1);
		bool hex = (s.Length == 6 || s.Length == 8);
		foreach (char c in s) hex &= Uri.IsHexDigit(c);
		if (hex || s == "-" || s == "b" || s == "i" || s == "u" || s == "s" || s == "c" || s == "sub" || s == "sup" || s == "url" || s.StartsWith("url="))
			return close - index + 1;
		return 0;
	}

	static void Walk(string text, GlyphVisitor visit)
	{
		float x = 0f;
		int line = 0;
		for (int i = 0; i < text.Length; ++i)
		{
			int sym = ParseSymbol(text, i);
			if (sym > 0) { i += sym - 1; continue; }
			if (text[i] == '\n') { x = 0f; ++line; continue; }
			float w = GlyphWidth(text[i]);
			visit(i, x, line, w);
			x += w;
		}
	}

	// Breaks lines that run past rectWidth, keeping at most maxLines lines when it is set.
	public static string WrapText(string text)
	{
		StringBuilder sb = new StringBuilder();
		float x = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; ++i)
		{
			int sym = ParseSymbol(text, i);
			if (sym > 0) { sb.Append(text, i, sym); i += sym - 1; continue; }
			char ch = text[i];
			float w = GlyphWidth(ch);
			bool full = x > 0f && x + w > rectWidth;
			if (ch == '\n' || full)
			{
				if (maxLines > 0 && lines >= maxLines) break;
				sb.Append('\n');
				++lines;
				x = 0f;
				if (ch == '\n' || ch == ' ') continue;
			}
			sb.Append(ch);
			x += w;
		}
		return sb.ToString();
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		float maxX = 0f;
		int lines = 1;
		foreach (char c in text) if (c == '\n') ++lines;
		Walk(text, (i, x, line, w) => maxX = Mathf.Max(maxX, x + w));
		return new Vector2(maxX, lines * fontSize);
	}

	// The index of the glyph at a position in text space, or -1.
	public static int GetCharacterIndexAtPosition(string text, Vector2 pos)
	{
		int found = -1;
		int row = Mathf.FloorToInt(-pos.y / fontSize);
		Walk(text, (i, x, line, w) => { if (found < 0 && line == row && pos.x >= x && pos.x < x + w) found = i; });
		return found;
	}

	// Adds one highlight quad per line of [start, end), each as top-left, top-right, bottom-right, bottom-left
	// (the code asks for no caret).
	public static void PrintCaretAndSelection(string text, int start, int end, BetterList<Vector3> caret, BetterList<Vector3> highlight)
	{
		// This stub never writes to the caret list. NGUI adds the caret's vertices when it is
		// given a caret list.
		int curLine = -1;
		float x0 = 0f, x1 = 0f;
		Action flush = () => { if (curLine >= 0) AddQuad(highlight, x0, x1, -curLine * fontSize, -curLine * fontSize - fontSize); };
		Walk(text, (i, x, line, w) =>
		{
			if (i < start || i >= end) return;
			if (line != curLine) { flush(); curLine = line; x0 = x; }
			x1 = x + w;
		});
		flush();
	}

	static void AddQuad(BetterList<Vector3> list, float left, float right, float top, float bottom)
	{
		list.Add(new Vector3(left, top));
		list.Add(new Vector3(right, top));
		list.Add(new Vector3(right, bottom));
		list.Add(new Vector3(left, bottom));
	}
}

public static class Localization
{
	static string[] mLanguages;
	static string mLanguage;

	// The column names after the key column of the Resources "Localization" table, or null without one.
	public static string[] knownLanguages
	{
		get
		{
			if (mLanguages == null)
			{
				TextAsset table = Resources.Load("Localization") as TextAsset;
				if (table != null)
				{
					string[] cols = table.text.Split('\n')[0].Trim().Split(',');
					if (cols.Length > 1)
					{
						mLanguages = new string[cols.Length - 1];
						Array.Copy(cols, 1, mLanguages, 0, mLanguages.Length);
					}
				}
			}
			return mLanguages;
		}
	}

	public static string language
	{
		get
		{
			if (mLanguage == null)
				mLanguage = PlayerPrefs.GetString("Language", knownLanguages != null ? knownLanguages[0] : "English");
			return mLanguage;
		}
		set
		{
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
		}
	}
}
