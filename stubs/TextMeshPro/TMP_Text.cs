// Stand-in for TextMeshPro (TMPro): text components that keep their settings; text layout is
// estimated from character count and font size (half a font size wide, 1.2 font sizes a line).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { Left, Center }

	public class TMP_FontAsset : ScriptableObject
	{
		public List<TMP_FontAsset> fallbackFontAssets = new List<TMP_FontAsset>();
	}

	public class TMP_TextInfo
	{
		public int characterCount;
	}

	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = string.Empty;
		[SerializeField] protected TMP_FontAsset m_fontAsset;
		[SerializeField] protected float m_fontSize = 36f;
		[SerializeField] protected TextAlignmentOptions m_textAlignment;
		[SerializeField] protected int m_maxVisibleCharacters = 99999;

		public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
		public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; } }
		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
		public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; } }
		public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }

		public float alpha
		{
			get { return color.a; }
			set { Color c = color; c.a = value; color = c; }
		}

		public void SetText(string text)
		{
			this.text = text;
		}

		public TMP_TextInfo GetTextInfo(string text)
		{
			return new TMP_TextInfo { characterCount = CountVisible(text) };
		}

		public Vector2 GetPreferredValues()
		{
			return GetPreferredValues(m_text, float.PositiveInfinity, float.PositiveInfinity);
		}

		// Lines wrap at the given width; the height limit is not applied.
		public Vector2 GetPreferredValues(string text, float width, float height)
		{
			float charWidth = fontSize * 0.5f;
			int perLine = charWidth > 0f && width < int.MaxValue * charWidth ? Math.Max(1, (int)(width / charWidth)) : int.MaxValue;
			int lines = 0, widest = 0;
			if (!string.IsNullOrEmpty(text))
				foreach (string line in text.Split('\n'))
				{
					int n = CountVisible(line);
					lines += n <= perLine ? 1 : (n + perLine - 1) / perLine;
					widest = Math.Max(widest, Math.Min(n, perLine));
				}
			return new Vector2(widest * charWidth, lines * fontSize * 1.2f);
		}

		// Characters outside rich-text tags (<...>), line breaks included.
		internal static int CountVisible(string text)
		{
			return VisibleLength(text, int.MaxValue, out _);
		}

		// The text up to its first `count` visible characters, tags on the way kept whole.
		internal static string VisiblePrefix(string text, int count)
		{
			VisibleLength(text, count, out int end);
			return text.Substring(0, end);
		}

		static int VisibleLength(string text, int limit, out int end)
		{
			int n = 0, i = 0;
			text = text ?? string.Empty;
			while (i < text.Length)
			{
				int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
				if (close > i)
					i = close + 1;
				else if (n < limit)
				{
					n++;
					i++;
				}
				else
					break;
			}
			end = i;
			return n;
		}
	}

	public class TextMeshProUGUI : TMP_Text {}

	public class TextMeshPro : TMP_Text {}
}
