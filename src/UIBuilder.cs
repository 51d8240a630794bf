/*
 * Absolute-position counterpart to MenuBuilder: each helper draws with GUI at a caller-given Rect
 * instead of inside a layout group.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class UIBuilder : MonoBehaviour {
	private static int BUTTON_WIDTH = 250;
	private static int BUTTON_HEIGHT = 40;
	private static int SMALL_BUTTON_WIDTH = 150;
	public static GUISkin skin;
	public static UIAudioPlayer audioPlayer;
	
	public static bool createButton(Rect place, string name) {
		bool clicked = GUI.Button(place, string.Empty);
		// place is a struct copy, so shifting it 30 right and 5 up leaves the caller's Rect
		// unchanged.
		place.x += 30;
		place.y -= 5; 
		createShadedLabel(place, name, "largeText");
		return clicked;
	}
	
	public static bool createImageButton(Rect place, Texture tex, string style) {
		return createImageButton(place, tex ,style, true);
	}
	
	public static bool createImageButton(Rect place, Texture tex, string style, bool clickable) {
		return GUI.Button(place, tex, style);
	}
	
	public static void createListBg(Rect place) {
		GUI.Box(place, string.Empty, "menuListBG");
	}
	
	/// <summary>
	/// Three passes at the same rect; the plain style is drawn last, on top.
	/// </summary>
	public static void createShadedLabel(Rect place, string text, string elementPrefix) {
		GUI.Label(place, text, elementPrefix + "TopShade");
		GUI.Label(place, text, elementPrefix + "BottomShade");
		GUI.Label(place, text, elementPrefix);
	}
}
