// Stand-in for the NGUI toolkit's widgets, panels, atlases and anchors (components holding what the code sets and reads).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	/// <summary>
	/// Only the four anchor targets are stored here, and nothing in this stub moves or resizes a
	/// rect to follow them. NGUI updates anchored rects from their targets.
	/// </summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor = new AnchorPoint(0f) { target = t };
		rightAnchor = new AnchorPoint(1f) { target = t };
		bottomAnchor = new AnchorPoint(0f) { target = t };
		topAnchor = new AnchorPoint(1f) { target = t };
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public int depth = 0;
	public Pivot pivot = Pivot.Center;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public virtual int width { get; set; } = 100;
	public int height { get; set; } = 100;

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(pivot); } }

	// Left, bottom, right and top edges in the widget's own space.
	public Vector4 drawingDimensions
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * width;
			float y0 = -po.y * height;
			return new Vector4(x0, y0, x0 + width, y0 + height);
		}
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector4 d = drawingDimensions;
		box.center = new Vector3((d.x + d.z) * 0.5f, (d.y + d.w) * 0.5f, box.center.z);
		box.size = new Vector3(d.z - d.x, d.w - d.y, box.size.z);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }
	public enum FillDirection { Vertical = 1, Radial360 = 4 }
	public enum Flip { Nothing, Vertically = 2 }

	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip = Flip.Nothing;
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public UISpriteData GetAtlasSprite()
	{
		return atlas != null ? atlas.GetSprite(spriteName) : null;
	}

	// Whole-pixel position; the sprite's own size unless it is sliced or tiled.
	public void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		UISpriteData sp = GetAtlasSprite();
		if (sp == null || type == Type.Sliced || type == Type.Tiled) return;
		width = sp.width + sp.paddingLeft + sp.paddingRight;
		height = sp.height + sp.paddingTop + sp.paddingBottom;
	}
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ResizeFreely = 2, ResizeHeight }

	string mText = "";
	int mFontSize = 16;
	Overflow mOverflow = Overflow.ShrinkContent;
	int mMaxLineCount = 0;
	public FontStyle fontStyle = FontStyle.Normal;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public UIFont UiFont;
	string mProcessedText;
	Vector2 mPrintedSize;

	public string text { get { return mText; } set { mText = value ?? ""; ProcessText(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = value; ProcessText(); } }
	public Overflow overflowMethod { set { mOverflow = value; ProcessText(); } }
	public int maxLineCount { set { mMaxLineCount = value; ProcessText(); } }

	public override int width { get { return base.width; } set { base.width = value; ProcessText(); } }

	public string processedText { get { if (mProcessedText == null) ProcessText(); return mProcessedText; } }
	public Vector2 printedSize { get { if (mProcessedText == null) ProcessText(); return mPrintedSize; } }

	// Lays the text out with NGUIText's fixed glyph model, wrapping at the width unless the label grows freely.
	void ProcessText()
	{
		// ShrinkContent only wraps in this stub and never reduces the font size to fit the height.
		// NGUI shrinks the text until it fits the widget.
		UpdateNGUIText();
		if (mOverflow == Overflow.ResizeFreely) NGUIText.rectWidth = int.MaxValue;
		mProcessedText = NGUIText.WrapText(mText);
		mPrintedSize = NGUIText.CalculatePrintedSize(mProcessedText);
		if (mOverflow == Overflow.ResizeFreely) base.width = Mathf.Max(2, Mathf.RoundToInt(mPrintedSize.x));
		if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) height = Mathf.Max(mFontSize, Mathf.RoundToInt(mPrintedSize.y));
	}

	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = width;
		NGUIText.maxLines = mMaxLineCount;
	}

	// The [url=...] link under a world position, or null.
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Vector3 local = transform.InverseTransformPoint(worldPos);
		Vector4 d = drawingDimensions;
		string s = processedText;
		UpdateNGUIText();
		int index = NGUIText.GetCharacterIndexAtPosition(s, new Vector2(local.x - d.x, local.y - d.w));
		if (index < 0) return null;
		int open = s.LastIndexOf("[url=", Math.Min(index, s.Length - 1), StringComparison.Ordinal);
		if (open < 0) return null;
		int close = s.IndexOf(']', open);
		int end = s.IndexOf("[/url]", open, StringComparison.Ordinal);
		if (close < 0 || (end >= 0 && end < index)) return null;
		return s.Substring(open + 5, close - open - 5);
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int width = 0;
	public int height = 0;
	public int paddingLeft = 0;
	public int paddingRight = 0;
	public int paddingTop = 0;
	public int paddingBottom = 0;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList)
			if (sd != null && sd.name == name) return sd;
		return null;
	}
}

/// <summary>
/// This class is empty here, while NGUI's bitmap font holds glyph data. Labels in this stub lay out
/// text with NGUIText's fixed glyph model instead.
/// </summary>
public class UIFont : MonoBehaviour
{
}

public static class UIDrawCall
{
	public enum Clipping { None }
}

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, Explicit = 2 }
	public delegate void OnClippingMoved(UIPanel panel);

	public int depth = 0;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = Vector4.zero;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	public OnClippingMoved onClipMove;
	float mAlpha = 1f;
	Vector2 mClipOffset = Vector2.zero;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	// Nothing is drawn, so there are no draw calls to rebuild.
	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>
	/// Nothing in this stub scales the UI from this value. NGUI's UIRoot scales its children to fit
	/// the screen height.
	/// </summary>
	public int maximumHeight = 1536;
}

public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// Nothing is positioned from these fields here. NGUI's UIAnchor moves its object to a side or
	/// corner of the camera view.
	/// </summary>
	public Camera uiCamera;
	public Vector2 relativeOffset = Vector2.zero;
}
