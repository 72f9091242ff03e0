// Stand-in for the Unity engine: immediate-mode GUI. Nothing is rendered; every control of the
// frame is recorded with its text (or texture) and style name and its rect after GUI.matrix, so
// the host can print the screen. A button fires on the frame the mouse is released inside it,
// when it was pressed inside it too; the first button drawn there uses the click.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle {
		public string name = string.Empty;
		public int fontSize;
	}

	/// <summary>One control drawn in a frame.</summary>
	public class Drawn {
		public string kind, text, style;
		public Rect rect;
		public override string ToString () {
			return kind + " \"" + (text ?? string.Empty).Replace("\n", "\\n") + "\"" + (string.IsNullOrEmpty(style) ? string.Empty : " [" + style + "]") + " " + rect;
		}
	}

	public static class GUI {
		public static Color color = Color.white, contentColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		internal static List<Drawn> drawn = new List<Drawn>();
		internal static bool used;
		internal static string focus, typed;

		static Rect Record (string kind, Rect r, string text, GUIStyle style) {
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector3 c in new[] { new Vector3(r.x, r.y, 0), new Vector3(r.x + r.width, r.y, 0), new Vector3(r.x, r.y + r.height, 0), new Vector3(r.x + r.width, r.y + r.height, 0) }) {
				Vector3 p = matrix.MultiplyPoint3x4(c);
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
			Rect s = new Rect(x0, y0, x1 - x0, y1 - y0);
			drawn.Add(new Drawn { kind = kind, text = text, style = style == null ? null : style.name, rect = s });
			return s;
		}
		static string Name (Texture t) { return t == null ? "null" : t.name; }

		static bool Clicked (Rect r) {
			if (used || !Input.GetMouseButtonUp(0)) return false;
			Vector2 p = new Vector2(Input.mouse.x, Screen.height - Input.mouse.y);
			if (!r.Contains(p) || !r.Contains(Input.pressedAt)) return false;
			used = true;
			return true;
		}

		public static bool Button (Rect r, string text) { return Button(r, text, null); }
		public static bool Button (Rect r, string text, GUIStyle style) { return Clicked(Record("Button", r, text, style)); }

		public static void Label (Rect r, string text) { Record("Label", r, text, null); }
		public static void Label (Rect r, string text, GUIStyle style) { Record("Label", r, text, style); }
		public static void Label (Rect r, Texture image) { Record("Label", r, Name(image), null); }
		public static void Box (Rect r, string text) { Record("Box", r, text, null); }
		public static void DrawTexture (Rect r, Texture image) { Record("DrawTexture", r, Name(image), null); }
		public static void DrawTexture (Rect r, Texture image, ScaleMode mode) { Record("DrawTexture", r, Name(image), null); }

		public static string TextField (Rect r, string text, GUIStyle style) { return Field("TextField", r, text, 0, style); }
		public static string TextField (Rect r, string text, int maxLength, GUIStyle style) { return Field("TextField", r, text, maxLength, style); }
		public static string TextArea (Rect r, string text) { return Field("TextArea", r, text, 0, null); }

		/// <summary>The field clicked last holds the focus and gets the typed text.</summary>
		static string Field (string kind, Rect r, string text, int maxLength, GUIStyle style) {
			Rect s = Record(kind, r, text, style);
			string key = kind + s;
			if (Clicked(s)) focus = key;
			if (focus == key && typed != null) {
				text += typed;
				typed = null;
				if (maxLength > 0 && text.Length > maxLength) text = text.Substring(0, maxLength);
			}
			return text;
		}
	}

	public static class GUIUtility {
		public static void ScaleAroundPivot (Vector2 scale, Vector2 pivot) {
			GUI.matrix = Around(pivot, new Matrix4x4 { m00 = scale.x, m11 = scale.y }) * GUI.matrix;
		}
		public static void RotateAroundPivot (float angle, Vector2 pivot) {
			float c = (float)Math.Cos(angle * Math.PI / 180), s = (float)Math.Sin(angle * Math.PI / 180);
			GUI.matrix = Around(pivot, new Matrix4x4 { m00 = c, m01 = -s, m10 = s, m11 = c }) * GUI.matrix;
		}
		static Matrix4x4 Around (Vector2 pivot, Matrix4x4 m) {
			return new Matrix4x4 { m00 = 1, m11 = 1, m03 = pivot.x, m13 = pivot.y } * m * new Matrix4x4 { m00 = 1, m11 = 1, m03 = -pivot.x, m13 = -pivot.y };
		}
	}
}
