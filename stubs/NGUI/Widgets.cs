// Stand-in for NGUI: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIPanel, UIAtlas, UISpriteData, UIFont (held values, plain size math, no drawing).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	/// <summary>One side of a widget's anchoring; only the pixel offset is held.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }

	/// <summary>Anchors are not solved here; the held sizes stay as set.</summary>
	public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public virtual int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }
	public virtual int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	/// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right (centre pivot).</summary>
	internal Vector3[] worldCorners
	{
		get
		{
			float hx = width * 0.5f, hy = height * 0.5f;
			Transform t = transform;
			return new[] {
				t.TransformPoint(new Vector3(-hx, -hy, 0f)),
				t.TransformPoint(new Vector3(-hx, hy, 0f)),
				t.TransformPoint(new Vector3(hx, hy, 0f)),
				t.TransformPoint(new Vector3(hx, -hy, 0f)),
			};
		}
	}

	/// <summary>Fits a BoxCollider on the same object to the widget's size.</summary>
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.center = Vector3.zero;
		box.size = new Vector3(width, height, box.size.z);
	}
}

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] protected float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	// a blank prefab's sprite draws from a blank atlas (no sprites), as an authored sprite from its atlas
	public UIAtlas atlas { get { if (mAtlas == null && gameObject.m_placeholder) mAtlas = new GameObject("Atlas", false).AddComponent<UIAtlas>(); return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] UIFont mFont;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text { get { return mText; } set { mText = value ?? ""; ProcessText(); } }
	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); ProcessText(); } }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
	public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; ProcessText(); } }

	/// <summary>Sets the size to the printed size of the text.</summary>
	public void AssumeNaturalSize()
	{
		Vector2 s = PrintedSize(mText);
		mWidth = Mathf.Max(2, Mathf.RoundToInt(s.x));
		mHeight = Mathf.Max(2, Mathf.RoundToInt(s.y));
	}

	/// <summary>Breaks the text into lines that fit the label's width (height unlimited, as NGUI's two-argument Wrap).</summary>
	public bool Wrap(string text, out string final)
	{
		final = WrapLines(text ?? "", width);
		return true;
	}

	// Resizing overflow modes follow the text at once.
	void ProcessText()
	{
		if (mOverflow == Overflow.ResizeFreely)
		{
			AssumeNaturalSize();
		}
		else if (mOverflow == Overflow.ResizeHeight)
		{
			string wrapped = WrapLines(mText, mWidth);
			mHeight = Mathf.Max(2, Mathf.RoundToInt(PrintedSize(wrapped).y));
		}
	}

	// ---- plain text metrics: full-width glyphs are fontSize wide, others half of it; lines are fontSize high ----
	static readonly Regex sMarkup = new Regex(@"\[(?:[0-9a-fA-F]{6}|[0-9a-fA-F]{8}|-|/?[bisuc]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

	float GlyphWidth(char c) { return (c >= 0x2E80) ? mFontSize : mFontSize * 0.5f; }

	float LineWidth(string line)
	{
		float w = 0f;
		foreach (char c in sMarkup.Replace(line, "")) w += GlyphWidth(c);
		return w;
	}

	Vector2 PrintedSize(string s)
	{
		if (string.IsNullOrEmpty(s)) return Vector2.zero;
		string[] lines = s.Split('\n');
		float w = 0f;
		foreach (string l in lines) w = Mathf.Max(w, LineWidth(l));
		return new Vector2(w, lines.Length * mFontSize);
	}

	string WrapLines(string s, int maxWidth)
	{
		var sb = new StringBuilder();
		string[] lines = s.Split('\n');
		for (int li = 0; li < lines.Length; li++)
		{
			if (li > 0) sb.Append('\n');
			string line = lines[li];
			int lineStart = sb.Length;
			float w = 0f;
			int lastSpace = -1;
			for (int i = 0; i < line.Length; i++)
			{
				// markup takes no room
				Match m = sMarkup.Match(line, i);
				if (m.Success && m.Index == i) { sb.Append(m.Value); i += m.Length - 1; continue; }
				char c = line[i];
				float cw = GlyphWidth(c);
				if (w + cw > maxWidth && sb.Length > lineStart)
				{
					if (c == ' ') { sb.Append('\n'); lineStart = sb.Length; w = 0f; lastSpace = -1; continue; }
					if (lastSpace >= 0 && c < 0x2E80)
					{
						// word wrap: move the word after the last space onto the new line
						string word = sb.ToString(lastSpace + 1, sb.Length - lastSpace - 1);
						sb.Length = lastSpace;
						sb.Append('\n');
						lineStart = sb.Length;
						sb.Append(word);
						w = LineWidth(word);
						lastSpace = -1;
					}
					else
					{
						sb.Append('\n');
						lineStart = sb.Length;
						w = 0f;
					}
				}
				if (c == ' ') lastSpace = sb.Length;
				sb.Append(c);
				w += cw;
			}
		}
		return sb.ToString();
	}
}

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	/// <summary>Clip centre (x, y) and size (z, w) in the panel's local space; a zero size means the whole screen.</summary>
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public OnClippingMoved onClipMove;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (Mathf.Abs(mClipOffset.x - value.x) > 0.001f || Mathf.Abs(mClipOffset.y - value.y) > 0.001f)
			{
				mClipOffset = value;
				if (onClipMove != null) onClipMove(this);
			}
		}
	}

	/// <summary>Clip centre and size after the clip offset.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			float w = mClipRange.z, h = mClipRange.w;
			if (w <= 0f || h <= 0f) { w = Screen.width; h = Screen.height; }
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, w, h);
		}
	}

	/// <summary>Clip corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z, y1 = y0 + cr.w;
			Transform t = transform;
			return new[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}

	/// <summary>Offset that brings the rectangle min..max back inside the clip area.</summary>
	public virtual Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		Vector2 o = NGUIMath.ConstrainRect(min, max, new Vector2(cr.x - hx, cr.y - hy), new Vector2(cr.x + hx, cr.y + hy));
		return new Vector3(o.x, o.y, 0f);
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}

public class UIAtlas : MonoBehaviour
{
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public List<UISpriteData> spriteList { get { return mSprites; } set { mSprites = value ?? new List<UISpriteData>(); } }

	/// <summary>The sprite with that name, or null.</summary>
	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData s in mSprites)
		{
			if (s != null && s.name == name) return s;
		}
		return null;
	}
}

public class UIFont : MonoBehaviour
{
}
