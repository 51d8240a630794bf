/*
 * Keeps one active menu in a static field: changeMenu disables and hides the previous menu, then
 * enables and shows the AbstractMenuHandler on the given object and starts the menu animation.
 * Awake hands the scene's audio player and skin to MenuBuilder and opens the first menu, or the
 * level select when startFrom asks for it.
 */
using System;
using UnityEngine;
[Serializable]
[ExecuteInEditMode]
public class MenuManager : MonoBehaviour
{
	private static AbstractMenuHandler activeMenu;

	public UIAudioPlayer audioPlayer;

	public GameObject firstMenu;

	public GameObject firstMenuLevelSelect;

	public GUISkin skin;

	public MenuManager()
	{
	}

	public static int START_FROM_SPLASH = 0;

	public static int START_FROM_LEVEL_SELECT = 1;

	public static int startFrom = START_FROM_SPLASH;

	public virtual void Awake()
	{
		MenuBuilder.audioPlayer = audioPlayer;
		changeMenu(firstMenu);
		if (startFrom == START_FROM_LEVEL_SELECT)
		{
			changeMenu(firstMenuLevelSelect);
		}
		MenuBuilder.skin = skin;
		// startFrom goes back to the splash value, so a level-select start holds for one load
		// only.
		startFrom = START_FROM_SPLASH;
	}

	public static void setStartFrom(int to)
	{
		startFrom = to;
	}

	public static void changeMenu(GameObject to)
	{
		if (null != activeMenu)
		{
			activeMenu.enabled = false;
			activeMenu.onHide();
		}
		activeMenu = (AbstractMenuHandler)to.GetComponent(typeof(AbstractMenuHandler));
		if (null == activeMenu)
		{
			Debug.LogWarning("Menu script not found from " + to);
			return;
		}
		activeMenu.enabled = true;
		activeMenu.onShow();
		MenuBuilder.startMenuAnimation();
	}

	public static void hideAllMenus()
	{
		activeMenu.enabled = false;
		activeMenu = null;
	}

	public virtual void Main()
	{
	}
}
