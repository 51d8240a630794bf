// Stands in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle); nothing is drawn, each OnGUI pass is recorded.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Records each GUI call as a numbered control instead of drawing it. BeginPass brings in the
	/// clicks, slider values and typed texts queued by number since the previous pass, and EndPass
	/// publishes the pass as GUIRecorder.controls. Buttons report a press only for a queued click,
	/// not for mouse input as in Unity, and layout calls place nothing.
	/// </summary>
	public class GUIStyle
	{
		public string name;

		/// <summary>
		/// Only keeps the name here; Unity finds the style of that name in the current skin.
		/// </summary>
		public static implicit operator GUIStyle(string str)
		{
			GUIStyle style = new GUIStyle();
			style.name = str;
			return style;
		}
	}

	public class GUISkin : Object
	{
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIControl
	{
		public int number;
		public string kind;
		public string text;
		public Texture image;
		public string style;
	}

	public static class GUIRecorder
	{
		// The last complete pass.
		public static List<GUIControl> controls = new List<GUIControl>();

		private static List<GUIControl> pass = new List<GUIControl>();
		private static HashSet<int> pendingClicks = new HashSet<int>();
		private static HashSet<int> clicks = new HashSet<int>();
		private static Dictionary<int, float> pendingSlides = new Dictionary<int, float>();
		private static Dictionary<int, float> slides = new Dictionary<int, float>();
		private static Dictionary<int, string> pendingTypes = new Dictionary<int, string>();
		private static Dictionary<int, string> types = new Dictionary<int, string>();

		public static void BeginPass()
		{
			pass = new List<GUIControl>();
			clicks = pendingClicks;
			pendingClicks = new HashSet<int>();
			slides = pendingSlides;
			pendingSlides = new Dictionary<int, float>();
			// A typed text is one edit: the field returns it in the next pass only, then shows what the script passes in.
			types = pendingTypes;
			pendingTypes = new Dictionary<int, string>();
		}

		public static void BeginScript()
		{
			GUI.matrix = Matrix4x4.identity;
			GUI.skin = null;
			GUI.depth = 0;
		}

		public static void EndPass()
		{
			controls = pass;
		}

		public static void Click(int number)
		{
			pendingClicks.Add(number);
		}

		public static void Type(int number, string text)
		{
			pendingTypes[number] = text;
		}

		public static void Slide(int number, float value)
		{
			pendingSlides[number] = value;
		}

		private static GUIControl Add(string kind, string text, Texture image, GUIStyle style, string defaultStyle)
		{
			GUIControl control = new GUIControl();
			control.number = pass.Count + 1;
			control.kind = kind;
			control.text = text;
			control.image = image;
			control.style = style != null ? style.name : defaultStyle;
			pass.Add(control);
			return control;
		}

		internal static void Label(string text, GUIStyle style)
		{
			Add("Label", text, null, style, "label");
		}

		internal static void Label(Texture image, GUIStyle style)
		{
			Add("Label", image != null ? image.name : null, image, style, "label");
		}

		internal static void Box(string text, GUIStyle style)
		{
			Add("Box", text, null, style, "box");
		}

		internal static bool Button(string text, Texture image, GUIStyle style)
		{
			GUIControl control = Add("Button", image != null ? image.name : text, image, style, "button");
			return clicks.Remove(control.number);
		}

		internal static string Text(string kind, string text, int maxLength)
		{
			GUIControl control = Add(kind, text, null, null, kind.ToLowerInvariant());
			string typed;
			if (types.TryGetValue(control.number, out typed))
			{
				if (maxLength >= 0 && typed != null && typed.Length > maxLength) typed = typed.Substring(0, maxLength);
				control.text = typed;
			}
			return control.text;
		}

		internal static float Slider(string kind, float value)
		{
			GUIControl control = Add(kind, null, null, null, kind.ToLowerInvariant());
			float slid;
			if (slides.TryGetValue(control.number, out slid)) value = slid;
			control.text = value.ToString(CultureInfo.InvariantCulture);
			return value;
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static GUISkin skin;
		public static int depth;

		public static void Label(Rect position, Texture image)
		{
			GUIRecorder.Label(image, null);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			GUIRecorder.Label(text, style);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			GUIRecorder.Box(text, style);
		}

		public static bool Button(Rect position, string text)
		{
			return GUIRecorder.Button(text, null, null);
		}

		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			return GUIRecorder.Button(null, image, style);
		}

		public static string TextField(Rect position, string text)
		{
			return GUIRecorder.Text("TextField", text, -1);
		}

		public static string TextArea(Rect position, string text)
		{
			return GUIRecorder.Text("TextArea", text, -1);
		}

		public static void SetNextControlName(string name)
		{
		}

		public static void FocusControl(string name)
		{
		}
	}

	public static class GUILayout
	{
		/// <summary>
		/// Returns an empty option, so the size is dropped, where Unity fixes the control's width.
		/// </summary>
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			GUIRecorder.Label(text, null);
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUIRecorder.Label(text, style);
		}

		public static void Label(Texture image, params GUILayoutOption[] options)
		{
			GUIRecorder.Label(image, null);
		}

		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			GUIRecorder.Label(image, style);
		}

		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUIRecorder.Box(text, style);
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return GUIRecorder.Button(text, null, null);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIRecorder.Button(text, null, style);
		}

		public static bool Button(Texture image, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUIRecorder.Button(null, image, style);
		}

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options)
		{
			return GUIRecorder.Text("TextField", text, maxLength);
		}

		/// <summary>
		/// The range is ignored, so a slid value comes back even outside it, where Unity keeps the
		/// result within the slider's bounds.
		/// </summary>
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return GUIRecorder.Slider("HorizontalSlider", value);
		}

		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options)
		{
			return GUIRecorder.Slider("VerticalSlider", value);
		}

		public static void Space(float pixels)
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}

	// The stand-in runs one GUI pass a frame, a repaint; a test may set another type for an extra pass.
	public class Event
	{
		/// <summary>
		/// Always the same Repaint event here; Unity sets one per event and leaves it null outside
		/// OnGUI.
		/// </summary>
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public enum EventType
	{
		Layout,
		Repaint
	}

	public static class GUIUtility
	{
		// The pivot is in screen space: the rotation or scale is applied after the current matrix.
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			GUI.matrix = AroundPivot(pivotPoint, Quaternion.Euler(0, 0, angle), new Vector3(1, 1, 1)) * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			GUI.matrix = AroundPivot(pivotPoint, Quaternion.identity, new Vector3(scale.x, scale.y, 1)) * GUI.matrix;
		}

		private static Matrix4x4 AroundPivot(Vector2 pivot, Quaternion rotation, Vector3 scale)
		{
			Matrix4x4 toPivot = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), rotation, scale);
			Matrix4x4 fromPivot = Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0), Quaternion.identity, new Vector3(1, 1, 1));
			return toPivot * fromPivot;
		}
	}
}
