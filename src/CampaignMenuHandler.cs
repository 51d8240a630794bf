/*
 * Draws the level-selection menu with Unity's GUILayout inside MenuBuilder's frame. Levels appear
 * as a scrollable grid of buttons, each with an icon, best medal, record time and a Top 5 toggle.
 * The scroll view scrolls by itself while the cursor rests near its top or bottom edge, and onShow
 * scrolls to the row of the last played level. Choosing an open level stores it in GameStateScript
 * and PlayerPrefs and switches to nextMenu. The shared top5Dialog acts as a modal: while it is
 * open, the menu's buttons close it instead of doing their action.
 */
using System;
using UnityEngine;
[ExecuteInEditMode][Serializable]
public class CampaignMenuHandler : AbstractMenuHandler
{
	public GameObject nextMenu;
	public GameObject mainMenu;
	public GameObject gameState;
	public Texture blackBox;
	public Texture[] levelIcons;
	public Texture[] levelIconsDemo;
	public Texture[] medals;
	public Texture buttonBg;
	public Texture buttonMinigameBg;
	private Vector2 scrollPosition;
	private double mouseScrollSpeed;
	private float scrollBoxSize;
	public DialogTop5 top5Dialog;
	public Texture headerImage;
	public Texture headerBg;
	public CampaignMenuHandler()
	{
		mouseScrollSpeed = 110;
		scrollBoxSize = 500;
		top5Dialog = new DialogTop5();
	}
	public static double LEVEL_BUTTON_SIZE_X = 280;
	public static double LEVEL_BUTTON_SIZE_Y = 260;
	public static bool LEVEL_LOCKING = true;
	public static int LEVEL_BUTTONS_PER_ROW = 3;
	public override void onShow()
	{
		// This uses three per row and integer division. Last id 7 gives (7-2)/3 = 1, so scrollY =
		// 260, one row down. Ids 0 to 4 all give 0, because C# truncates -2/3 to 0.
		float scrollY = (float)(Mathf.Floor((this.getLastPlayedLevelId() - 2) / 3) * LEVEL_BUTTON_SIZE_Y);
		if (scrollY < 0)
		{
			scrollY = 0;
		}
		scrollPosition.y = scrollY;
	}
	public virtual void OnGUI()
	{
		if (GameData.isDemoRelease())
		{
			// In a demo release all levels sit in one row; this overwrites the static value shared
			// by every instance.
			LEVEL_BUTTONS_PER_ROW = GameData.getLevelAmount();
		}
		double buttonBlockSizeX = LEVEL_BUTTON_SIZE_X * LEVEL_BUTTONS_PER_ROW + 50;
		MenuBuilder.startMenu(headerImage, headerBg, buttonBlockSizeX, -30);
		// The mouse position is converted to GUI space. Unity's mouse Y counts from the bottom and
		// GUI Y from the top, and both axes are divided by the menu scale.
		int posy = (int)((Screen.height - Input.mousePosition.y) / MenuBuilder.getScale());
		int posx = (int)(Input.mousePosition.x / MenuBuilder.getScale());
		if (!top5Dialog.isEnabled() && !MenuBuilder.isAnimating() && posx > MenuBuilder.getMenuStartX() && posx < MenuBuilder.getMenuStartX() + buttonBlockSizeX - 25)
		{
			// The band from 30 units above the box to its top tenth scrolls up at 110 units per
			// second. With scrollBoxSize 500 that is menu start Y −30 to +50; the matching bottom
			// band runs from +450 to +530.
			if (posy > MenuBuilder.getMenuStartY() - 30 && posy < MenuBuilder.getMenuStartY() + scrollBoxSize / 10)
			{
				scrollPosition.y = (float)(scrollPosition.y - mouseScrollSpeed * Time.deltaTime);
			}
			else
			{
				if (posy < MenuBuilder.getMenuStartY() + scrollBoxSize + 30 && posy > MenuBuilder.getMenuStartY() + scrollBoxSize / 10 * 9)
				{
					scrollPosition.y = (float)(scrollPosition.y + mouseScrollSpeed * Time.deltaTime);
				}
			}
		}
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width((float)buttonBlockSizeX), GUILayout.Height(scrollBoxSize));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		int index = 0;
		for (; index < GameData.getLevelAmount(); index++)
		{
			// Closes the current row and opens a new one every LEVEL_BUTTONS_PER_ROW buttons, for
			// example before index 3 and 6 with three per row.
			if (index % LEVEL_BUTTONS_PER_ROW == 0 && index > 0)
			{
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
			}
			this.createLevelButton(GameData.getLevels()[index]);
		}
		// Pads the last row so it keeps full width: 7 levels with 3 per row leave 7 % 3 = 1, so 2
		// spaces are added.
		if (index % LEVEL_BUTTONS_PER_ROW > 0)
		{
			index = LEVEL_BUTTONS_PER_ROW - index % LEVEL_BUTTONS_PER_ROW;
			for (; index > 0; index--)
			{
				GUILayout.Space((float)LEVEL_BUTTON_SIZE_X);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		MenuBuilder.createSpace(30);
		if (GameData.isDemoRelease())
		{
			// A negative space moves the following button up by 250 units.
			MenuBuilder.createSpace(-250);
			if (MenuBuilder.createButton("Buy Full Version!"))
			{
				if (top5Dialog.isEnabled())
				{
					top5Dialog.disable();
				}
				else
				{
					GameData.openBuyGamePage();
				}
			}
		}
		if (MenuBuilder.createButton("Back to Main Menu"))
		{
			if (top5Dialog.isEnabled())
			{
				top5Dialog.disable();
			}
			else
			{
				MenuManager.changeMenu(mainMenu);
			}
		}
		MenuBuilder.endMenu();
		// Drawn after endMenu so the dialog is painted over the menu; the demo note after
		// removeScale uses raw screen pixels.
		top5Dialog.draw();
		MenuBuilder.removeScale();
		if (GameData.isDemoRelease())
		{
			UIBuilder.createShadedLabel(new Rect(Screen.width / 2 - 300, Screen.height - 50, 600, 40), "This demo contains 2 levels, the Full game contains all the levels.", "largeText");
		}
	}
	public virtual void createLevelButton(LevelData dat)
	{
		GameStateScript gs = (GameStateScript)gameState.GetComponent("GameStateScript");
		GUILayout.BeginVertical();
		Texture bgTex = !dat.minigame ? buttonBg : buttonMinigameBg;
		GUILayout.Label(string.Empty, "levelButtonBg");
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		MenuBuilder.createShadedLabel(" " + dat.printableName, LEVEL_BUTTON_SIZE_X * 0.5f, "largeText");
		// dat.id indexes the icon arrays directly, so each array needs an entry for every level
		// id; medals is likewise indexed by getBestMedal.
		Texture tex = GameData.isDemoRelease() ? levelIconsDemo[dat.id] : levelIcons[dat.id];
		if (MenuBuilder.createImageButton(tex, "levelIconButton", this.isOpen(dat)))
		{
			this.startLevel(dat);
		}
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.Label(medals[HighScores.getBestMedal(dat.id)]);
		GUILayout.Space(-15);
		string bestTime = gs.getSavedResultAsString(dat.id);
		// A null result means nothing is saved, so the record labels and the Top 5 button appear
		// only for levels with a record.
		if (bestTime != null)
		{
			MenuBuilder.createShadedLabel("Record:", LEVEL_BUTTON_SIZE_X / 3, "LargeText");
			GUILayout.Space(-5);
			MenuBuilder.createShadedLabel(gs.getSavedResultAsString(dat.id), LEVEL_BUTTON_SIZE_X / 3, "LargeText");
			GUILayout.Space(10);
			if (MenuBuilder.createSmallButton("Top 5", "verysmallButton", -55))
			{
				if (!top5Dialog.isEnabled())
				{
					top5Dialog.enable(dat);
				}
				else
				{
					top5Dialog.disable();
				}
			}
		}
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		if (this.isOpen(dat))
		{
			string buttonCaption = "Go for Gold";
			int medalIndex = HighScores.getBestMedal(dat.id);
			// Medal index 0 shows "Improve Your Time" and 3 shows "Start Level"; any other value
			// keeps "Go for Gold".
			if (medalIndex == 0)
			{
				buttonCaption = "Improve Your Time";
			}
			else
			{
				if (medalIndex == 3)
				{
					buttonCaption = "Start Level";
				}
			}
			if (MenuBuilder.createButton(buttonCaption, false))
			{
				this.startLevel(dat);
			}
		}
		else
		{
			MenuBuilder.createButtonLocked("LOCKED");
		}
		GUILayout.Space(30);
		GUILayout.EndVertical();
	}
	private void startLevel(LevelData dat)
	{
		// A click while the Top 5 dialog is open only closes it, so the level is not started.
		if (top5Dialog.isEnabled())
		{
			top5Dialog.disable();
			return;
		}
		if (this.isOpen(dat))
		{
			GameStateScript gs = (GameStateScript)gameState.GetComponent("GameStateScript");
			gs.setSelectedLevel(dat);
			this.setLastPlayedLevelId(dat.id);
			MenuManager.changeMenu(nextMenu);
		}
	}
	private bool isOpen(LevelData dat)
	{
		// Level id 0 is always open, and so is every level when LEVEL_LOCKING is false; otherwise
		// HighScores decides from the id.
		if (dat.id == 0)
		{
			return true;
		}
		if (!LEVEL_LOCKING)
		{
			return true;
		}
		return HighScores.isPreviousLevelUnlocked(dat.id);
	}
	public virtual int getLastPlayedLevelId()
	{
		return PlayerPrefs.GetInt("LAST_PLAYED_LEVEL", 0);
	}
	public virtual void setLastPlayedLevelId(int to)
	{
		PlayerPrefs.SetInt("LAST_PLAYED_LEVEL", to);
	}
	public override void Main()
	{
	}
}
