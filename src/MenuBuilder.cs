/*
 * Static helper that lays out each menu screen with Unity's GUILayout. A handler calls startMenu
 * to set the skin, compute the slide-in offset, draw the header and open nested layout groups. It
 * then adds widgets with the create methods and calls endMenu to close those groups, a pairing
 * that must hold on every OnGUI pass. Layout and animation state live in static fields shared by
 * all menus, and startMenuAnimation restarts the slide for whichever menu draws next. Buttons are
 * empty GUI buttons with a shaded text label overlaid.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class MenuBuilder : MonoBehaviour {
	private static int BUTTON_WIDTH = 250;
	private static int BUTTON_HEIGHT = 40;
	private static int SMALL_BUTTON_WIDTH = 150;
	private static int TEXT_OUTLINE = 2;
	public static AnimationCurve menuAnimCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	public static GUISkin skin;
	public static UIAudioPlayer audioPlayer;
	
	private static double startTime;
	/// <summary>
	/// Vertical start of the menu content, updated alongside every vertical space startMenu adds
	/// and exposed through getMenuStartY.
	/// </summary>
	private static double y;
	private static double x;
	private static int menuWidth;
	private static int menuHeight;
	private static int sidePad;
	private static int items;
	private static bool animating;
	/// <summary>
	/// Set by applyScale on screens under 800 pixels tall. It keeps its last value when the screen
	/// is 800 or taller.
	/// </summary>
	private static float scale = 1.0f;
	
	public static void startMenuAnimation() {
		startTime = Time.time;
		animating = true;
	}
	
	/// <summary>
	/// The matrix is reset before scaling, so repeated calls do not compound. Example: a
	/// 600-pixel-tall screen gives 600 / 800 = 0.75, pivoting at the horizontal center and a
	/// quarter of the height.
	/// </summary>
	public static void applyScale() {
		if(Screen.height < 800) {
			float scale = (float)Screen.height / 800;
						
			removeScale();
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), new Vector2(Screen.width*0.5f, Screen.height*0.25f));
			
			MenuBuilder.scale = scale;
		}
	}
	
	public static void removeScale() {
		GUI.matrix = Matrix4x4.TRS(new Vector3(0,0,0), Quaternion.identity, new Vector3(1,1,1));
	}
	
	public static void startMenu(Texture headerImage, Texture headerBg, double paddedWidth, double headerOverflowY) {
		sidePad = (int)((Screen.width - paddedWidth) / 2);
		menuWidth = (int)paddedWidth;
		menuHeight = Screen.height;
		items = 0;
		
		// Five times the elapsed seconds, so the slide-in completes after 0.2 seconds. animating
		// turns false once this passes 1.
		float percentage = (float)((Time.time - startTime) * 5);
			
		// Since menuHeight equals Screen.height, this runs from -height to 0. At 720 pixels: -720
		// + 1 * (360 - 360 + 720) = 0.
		y = -(menuHeight) + menuAnimCurve.Evaluate(percentage) * (Screen.height/2 - menuHeight/2 + menuHeight);
		
		if(percentage > 1) animating = false;
		
		GUI.skin = skin;
		
		x = 0;
		GUILayout.BeginVertical();
		
		// Space for upper bar
		GUILayout.Space(Screen.height/20);
		y += Screen.height/20;
		
		float offsetY = 0;
		
		if(headerBg != null) {
			// Header band height at full screen width, from the background's aspect ratio. A
			// 1024x256 image on a 1280-wide screen gives 320.
			offsetY = (headerBg.height / (float)headerBg.width) * Screen.width;
			GUILayout.Label(headerBg, "HeaderLabel");				
			// Negative space of the background height makes the logo draw over the background
			// instead of below it.
			GUILayout.Space(headerBg.height*-1);
		}
		
		if(offsetY != 0) GUILayout.Space((offsetY/2)-headerImage.height/2);
		GUILayout.Label(headerImage, "HeaderLabel");
		if(offsetY != 0) GUILayout.Space(((offsetY/2)-headerImage.height/2)*-1);
		
		
		
		// Moves the following content up by the caller's overflow and the logo height. A negative
		// overflow, as the setup menu passes, moves it down instead.
		GUILayout.Space((float)headerOverflowY*-1);		
		GUILayout.Space(headerImage.height*-1);

		y -= headerOverflowY;
		
		if(headerBg == null) offsetY = (headerImage.height / (float)headerImage.width) * Screen.width;
		
		GUILayout.Space(offsetY);
		y += offsetY;
		
		GUILayout.BeginHorizontal();
		// sidePad centers the column: a 1280-wide screen and width 600 give (1280 - 600) / 2 =
		// 340.
		GUILayout.Space(sidePad);
		GUILayout.BeginVertical();

		// Applied after the header is drawn, so only the menu column is scaled.
		applyScale();
	}
	
	public static bool createButton(string name) {
		return createButton(name, true);
	}
	
	public static bool createButton(string name, bool center) {
		return createButton(name, center, null);
	}
	
	public static bool createButton(string name, bool center, string style) {
		items++;
		
		GUILayout.BeginHorizontal();
		// Centers the button: a menuWidth of 600 gives 300 - 125 = 175 pixels of indent.
		if(center) GUILayout.Space(menuWidth/2 - BUTTON_WIDTH/2);
		
		bool clicked;
		if(style != null) clicked = GUILayout.Button(string.Empty, style);
		else clicked = GUILayout.Button(string.Empty);
		
		if(clicked) audioPlayer.playPressSound();
		
		// Steps back 220 pixels over the button, so the label starts 30 pixels inside its left
		// edge.
		GUILayout.Space(-BUTTON_WIDTH + 30); 
		createShadedLabel(name, BUTTON_WIDTH, "largeText");
		GUILayout.EndHorizontal();
		return clicked;
	}
	
	public static bool createButtonLocked(string name) {
		GUILayout.BeginHorizontal();
		bool clicked = GUILayout.Button(string.Empty, "LargeButtonLocked");
		
		GUILayout.Space(-BUTTON_WIDTH + 30); 
		createShadedLabel(name, BUTTON_WIDTH, "largeText");
		GUILayout.EndHorizontal();
		return clicked;
	}
	
	public static bool createImageButton(Texture tex, string style) {
		return createImageButton(tex, style, true);
	}
	
	public static bool createImageButton(Texture tex, string style, bool clickable) {
		items++;
		bool clicked = GUILayout.Button(tex, style);
		if(clickable) { if(clicked) audioPlayer.playPressSound(); }
		return clicked;
	}
	
	/// <summary>
	/// Returns -1 for the left button, 1 for the right, and 0 when neither is clicked.
	/// </summary>
	public static int createArrowButton(string labelText, string centerText, string rightText, string leftText) {
		int result = 0;
		
		GUILayout.BeginHorizontal();
		createShadedLabel(labelText, 250, "largeText");
		GUILayout.BeginHorizontal();
		
		if(createSmallButton(leftText, "KnobButton")) result = -1;
		
		createShadedLabel(centerText, 65, "smallText");
		
		if(createSmallButton(rightText, "KnobButton")) result = 1;
		
		GUILayout.EndHorizontal();
		GUILayout.EndHorizontal();
		
		return result;
	}
	
	public static bool createToggleButton(string labelText, string enableText, string disableText, bool currentMode) {
		GUILayout.BeginHorizontal();

		createShadedLabel(labelText, 150, "largeText");
		string showText = currentMode == false ? enableText : disableText;

		bool clicked = createSmallButton2(showText);

		GUILayout.EndHorizontal();
		
		return clicked;
	}
	
	/// <summary>
	/// Draws the text three times at one spot: the TopShade style, then BottomShade, then the plain
	/// style on top.
	/// </summary>
	public static void createShadedLabel(string text, double size, string elementPrefix) {
		GUILayout.BeginHorizontal();
		GUILayout.Label(text, elementPrefix + "TopShade", GUILayout.Width((float)size));		
		GUILayout.Space((float)-size);
		GUILayout.Label(text, elementPrefix + "BottomShade", GUILayout.Width((float)size));
		GUILayout.Space((float)-size);
		GUILayout.Label(text, elementPrefix, GUILayout.Width((float)size));
		GUILayout.EndHorizontal();
	}
	
	public static bool createSmallButton2(string name) {
		GUILayout.BeginHorizontal();
		bool clicked = GUILayout.Button(string.Empty, "KnobButton");
		if(clicked) audioPlayer.playPressSound();
		GUILayout.Space(-28);
		createShadedLabel(name, 28, "smallText");
		GUILayout.EndHorizontal();
		return clicked;
	}
	
	public static bool createSmallButton(string name, string styleName) {
		return createSmallButton(name, styleName, -23);
	}
	
	public static bool createSmallButton(string name, string styleName, double offsetX) {
		GUILayout.BeginHorizontal();
		bool clicked = GUILayout.Button(string.Empty, styleName);
		if(clicked) audioPlayer.playPressSound();
		GUILayout.Space((float)offsetX);
		GUILayout.BeginVertical();
		GUILayout.Space(3);
		createShadedLabel(name, 20, "smallText");
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		return clicked;
	}
	
	public static bool createSmallButton(string name) {
		return createSmallButton(name, "SmallButton");
	}
	
	public static bool createSmallButtonLocked(string name) {
		bool clicked = GUILayout.Button(string.Empty, "SmallButtonLocked");
		if(clicked) audioPlayer.playPressSound();
		GUILayout.Space(-31);
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		createShadedLabel(name, SMALL_BUTTON_WIDTH, "smallText");
		GUILayout.EndHorizontal();
		return clicked;
	}
	
	public static void createSpace(int amount) {
		GUILayout.Space(amount);
	}
	
	public static string createTextField(string name, string val, int size) {
		GUILayout.BeginHorizontal();
		createShadedLabel(name, SMALL_BUTTON_WIDTH, "largeText");
		string newVal = GUILayout.TextField(val, size);
		GUILayout.EndHorizontal();
		// Returns null when unchanged. Otherwise it plays the select sound and returns the new
		// text.
		if(newVal != val) {
			audioPlayer.playSelectSound();
			return newVal;
		}
		return null;
	}
	
	public static double createHorizontalSlider(string name, float val) {
		GUILayout.BeginHorizontal();
		if(name != string.Empty) createShadedLabel(name, 150, "largeText");
		double newVal = GUILayout.HorizontalSlider(val, 0.0f, 1.0f);
		GUILayout.EndHorizontal();
		// -1 marks an unchanged value; it cannot clash, since the slider range is 0 to 1.
		if(newVal != val) {
			audioPlayer.playSelectSound();
			return newVal;
		}
		return -1;
	}
	
	public static double createVerticalSlider(string name, float val) {
		GUILayout.BeginVertical();
		if(name != string.Empty) createShadedLabel(name, 150, "largeText");
		double newVal = GUILayout.VerticalSlider(val, 0.0f, 1.0f);
		GUILayout.EndVertical();
		if(newVal != val) {
			audioPlayer.playSelectSound();
			return newVal;
		}
		return -1;
	}
	
	public static double getMenuStartY() {
		return y;
	}
	
	public static double getMenuStartX() {
		return x;
	}
	
	public static float getScale() {
		return scale;
	}
	
	public static bool isAnimating() {
		return animating;
	}

	/// <summary>
	/// Closes the three groups opened by startMenu, adding a right pad equal to the left one.
	/// </summary>
	public static void endMenu() {	
		GUILayout.EndVertical();
		GUILayout.Space(sidePad);
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
	}
	
}
