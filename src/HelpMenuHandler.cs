/*
 * Draws the help screen: a column of topic buttons beside the picture for the chosen topic, all
 * inside one background box. The chosen topic is an index into helpTextures. Choosing a topic, or
 * showing the menu again, puts the scroll position back at the top. The return button hands
 * control to mainMenu through MenuManager.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class HelpMenuHandler : AbstractMenuHandler
{
    public GameObject mainMenu;
    /// <summary>
    /// Index into helpTextures read by OnGUI; the topic buttons set it to 0 through 3, so
    /// helpTextures needs at least four entries.
    /// </summary>
    public int selectedHelp = 0;
    public Texture headerImage;
    public Texture headerBg;
    public Texture[] helpTextures;
    private Vector2 scrollPosition;

    public override void onShow()
    {
        scrollPosition.y = 0;
    }

    public void OnGUI()
    {
        MenuBuilder.startMenu(this.headerImage, this.headerBg, 800, -20);

        GUILayout.BeginHorizontal();
        // Space(-100) shifts the box 100 px left. Space(-950) then moves the layout cursor back
        // across the whole 950 px box, so the buttons and help picture draw on top of it instead
        // of after it.
        GUILayout.Space(-100);
        GUILayout.Box("", "menuListBG", GUILayout.Width(950), GUILayout.Height(500));
        GUILayout.Space(-950);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.Space(40);
        GUILayout.Space(40);
        if (MenuBuilder.createButton("Gameplay", false))
        {
            this.selectedHelp = 0;
            scrollPosition.y = 0;
        }
        GUILayout.Space(10);
        if (MenuBuilder.createButton("Controls", false))
        {
            this.selectedHelp = 1;
            scrollPosition.y = 0;
        }
        GUILayout.Space(10);
        if (MenuBuilder.createButton("Special Features", false))
        {
            this.selectedHelp = 2;
            scrollPosition.y = 0;
        }
        GUILayout.Space(10);
        if (MenuBuilder.createButton("Credits", false))
        {
            this.selectedHelp = 3;
            scrollPosition.y = 0;
        }
        GUILayout.Space(30);
        if (MenuBuilder.createButton("Return to main menu", false))
        {
            MenuManager.changeMenu(this.mainMenu);
        }
        GUILayout.EndVertical();
        GUILayout.Label(this.helpTextures[selectedHelp], "helpImage");
        GUILayout.EndHorizontal();
        GUILayout.EndHorizontal();
        MenuBuilder.createSpace(10);
        MenuBuilder.endMenu();
    }

    public override void Main()
    {
    }
}
