/*
 * Draws a localized, word-wrapped label with the immediate-mode GUI, inside the screen rectangle
 * that this Region covers. Awake builds the style, and Frame followed by FrameText runs again in
 * Start, Update and OnGUI, so size, font and alignment follow any layout or screen change. OnGUI
 * then draws with the Area and Style those calls leave behind.
 */
using UnityEngine;
using Moon.Core;

namespace Moon.Gui
{
	public class TextLabel : Region
	{
		public string Text;
		public Color TextColor = Color.black;
		public int TextLines;
		public Camera GuiCamera;
	
		Rect Area;
		GUIStyle Style;
	
		Vector2 orig = Vector2.zero;
		Vector2 dest = Vector2.zero;
		Vector3 origW = Vector3.zero;
		Vector3 destW = Vector3.zero;
	
		float left;
		float top;
		float width;
		float height;
	
		GUIContent content;
	
		void Awake ()
		{
			Relate ();
	
			Mode = RegionMode.FreeAspect;

			Area = new Rect (0f, 0f, 0f, 0f);
	
			Style = new GUIStyle ();
			Style.clipping = TextClipping.Overflow;
			Style.wordWrap = true;
			Style.richText = true;
	
			content = new GUIContent ();
	
			Frame ();
			FrameText ();
		}
		
		void Start ()
		{
			Frame ();
			FrameText ();
		}
	
		void Update ()
		{
			Frame ();
			FrameText ();
		}
	
	
		void FrameText ()
		{
			width = GetGlobalSize ().x;
			height = GetGlobalSize ().y;
	
			// The two corners are the region's top-left and bottom-right in world space, found
			// from its centre plus or minus half its size.
			origW.Set (GetPosition ().x - width * 0.5f, GetPosition ().y + height * 0.5f, 0f);
			destW.Set (GetPosition ().x + width * 0.5f, GetPosition ().y - height * 0.5f, 0f);
	
			// GuiCamera must be assigned, since it projects both corners with no check.
			orig = GuiCamera.WorldToScreenPoint (origW);
			dest = GuiCamera.WorldToScreenPoint (destW);
	
			// Screen points count y from the bottom but GUI rectangles count from the top, so on
			// an 800 px screen a point at 600 becomes 200.
			orig.y = Screen.height - orig.y;
			dest.y = Screen.height - dest.y;
	
	
			Area.Set (orig.x, orig.y, Mathf.Round (dest.x - orig.x), Mathf.Round (dest.y - orig.y));
			content.text = LanguageManager.GetText (Text);
	
			// TextLines 0 auto-fits, starting at a twentieth of screen height and shrinking until
			// the wrapped text fits or the size is 1. An 800 px screen starts at 40. Otherwise an
			// 800 px screen with 20 lines gives 40.
			if (TextLines == 0)
			{
				Style.fontSize = (int)(Screen.height / 20f);
	
				while (Style.fontSize > 1 && Style.CalcHeight (content, Area.width) > Area.height)
					Style.fontSize--;
			}
			else
				Style.fontSize = (int)((float)Screen.height / (float)TextLines);
	
			// All nine combinations map to an anchor; any other value leaves the previous
			// alignment in place.
			if (VerticalAlign == VAlign.Bottom && HoritzontalAlign == HAlign.Left)
				Style.alignment = TextAnchor.LowerLeft;
			else if (VerticalAlign == VAlign.Bottom && HoritzontalAlign == HAlign.Center)
				Style.alignment = TextAnchor.LowerCenter;
			else if (VerticalAlign == VAlign.Bottom && HoritzontalAlign == HAlign.Right)
				Style.alignment = TextAnchor.LowerRight;
	
			else if (VerticalAlign == VAlign.Middle && HoritzontalAlign == HAlign.Left)
				Style.alignment = TextAnchor.MiddleLeft;
			else if (VerticalAlign == VAlign.Middle && HoritzontalAlign == HAlign.Center)
				Style.alignment = TextAnchor.MiddleCenter;
			else if (VerticalAlign == VAlign.Middle && HoritzontalAlign == HAlign.Right)
				Style.alignment = TextAnchor.MiddleRight;
	
			else if (VerticalAlign == VAlign.Top && HoritzontalAlign == HAlign.Left)
				Style.alignment = TextAnchor.UpperLeft;
			else if (VerticalAlign == VAlign.Top && HoritzontalAlign == HAlign.Center)
				Style.alignment = TextAnchor.UpperCenter;
			else if (VerticalAlign == VAlign.Top && HoritzontalAlign == HAlign.Right)
				Style.alignment = TextAnchor.UpperRight;
	
			Style.normal.textColor = TextColor;
		}
	
	
		void OnGUI ()
		{
			Frame ();
			FrameText ();
	
			// The text is looked up again here rather than taken from content.text.
			GUI.Label (Area, LanguageManager.GetText (Text), Style);
		}
	}
}
