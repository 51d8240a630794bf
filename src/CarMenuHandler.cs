/*
 * Draws the vehicle-selection menu. Picking a vehicle stores its type constant in GameStateScript
 * and loads the scene of the level selected in GameStateScript.main. The Privotro and Norronor
 * buttons are always shown. Between them, a column lists the extra vehicles the player has
 * unlocked, and the menu widens from 780 to 1000 when any exist. In a demo release the extra
 * buttons are drawn but do nothing.
 */
using System;
using UnityEngine;
[ExecuteInEditMode][Serializable]
public class CarMenuHandler : AbstractMenuHandler
{
	public GameObject mainMenu;
	public GameObject gameState;
	public Texture headerImage;
	public Texture headerBg;
	public static int NORRONOR_TRUCK = 0;
	public static int PRIVOTRO_TRUCK = 1;
	public static int SCHOOLBUS_TRUCK = 2;
	public static int PIGGY_TRUCK = 3;
	public static int FORMULA_TRUCK = 4;
	public override void Awake()
	{
		base.Awake();
		this.onHide();
	}
	public override void onShow()
	{
	}
	public override void onHide()
	{
	}
	public virtual void OnGUI()
	{
		// Skips drawing while a scene load is in progress, such as right after startGame.
		if (Application.isLoadingLevel)
		{
			return;
		}
		bool anyUnlocks = this.hasAnyUnlocks();
		MenuBuilder.startMenu(headerImage, headerBg, !anyUnlocks ? 780 : 1000, 0);
		GameStateScript gs = (GameStateScript)gameState.GetComponent("GameStateScript");
		GUILayout.BeginHorizontal();
		if (MenuBuilder.createImageButton(null, "carSelectImagePrivotro"))
		{
			gs.setCarType(PRIVOTRO_TRUCK);
			this.startGame();
		}
		if (anyUnlocks)
		{
			GUILayout.BeginVertical();
			// Unlocks are checked by index: 2 for Formula, 1 for Piggy and 0 for Schoolbus, the
			// same three that hasAnyUnlocks tests.
			if (gs.hasUnlock(GameData.unlocks[2]))
			{
				if (MenuBuilder.createImageButton(null, "carSelectImageExtraFormula"))
				{
					if (!GameData.isDemoRelease())
					{
						gs.setCarType(FORMULA_TRUCK);
						this.startGame();
					}
				}
			}
			if (gs.hasUnlock(GameData.unlocks[1]))
			{
				if (MenuBuilder.createImageButton(null, "carSelectImageExtraPiggy"))
				{
					if (!GameData.isDemoRelease())
					{
						gs.setCarType(PIGGY_TRUCK);
						this.startGame();
					}
				}
			}
			else
			{
				// Only a missing Piggy unlock leaves a 100-unit gap in the column.
				GUILayout.Space(100);
			}
			if (gs.hasUnlock(GameData.unlocks[0]))
			{
				string texname = "carSelectImageExtraSchoolbus";
				if (GameData.isDemoRelease())
				{
					texname += "Demo";
				}
				if (MenuBuilder.createImageButton(null, texname))
				{
					if (!GameData.isDemoRelease())
					{
						gs.setCarType(SCHOOLBUS_TRUCK);
						this.startGame();
					}
				}
			}
			GUILayout.EndVertical();
		}
		if (MenuBuilder.createImageButton(null, "carSelectImageNorronor"))
		{
			gs.setCarType(NORRONOR_TRUCK);
			this.startGame();
		}
		GUILayout.EndHorizontal();
		MenuBuilder.createSpace(20);
		if (MenuBuilder.createButton("Back to Main Menu"))
		{
			MenuManager.changeMenu(mainMenu);
		}
		MenuBuilder.endMenu();
	}
	public virtual bool hasAnyUnlocks()
	{
		GameStateScript gs = (GameStateScript)gameState.GetComponent("GameStateScript");
		bool anyUnlocks = gs.hasUnlock(GameData.unlocks[2]);
		if (!anyUnlocks)
		{
			anyUnlocks = gs.hasUnlock(GameData.unlocks[1]);
		}
		if (!anyUnlocks)
		{
			anyUnlocks = gs.hasUnlock(GameData.unlocks[0]);
		}
		return anyUnlocks;
	}
	public virtual void startGame()
	{
		// Reads the level from the static GameStateScript.main, not from the gameState field.
		Application.LoadLevel(GameStateScript.main.selectedLevel.scene);
	}
	public override void Main()
	{
	}
}
