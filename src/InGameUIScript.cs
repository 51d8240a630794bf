/*
 * Draws the in-race HUD and its overlay screens. OnGUI gets the GameStateScript on the same object
 * each call and picks what to show: a loading picture, the time and medal bar, and then either the
 * results screen or the gauges with the pause menu or the countdown and stuck banners. start321Go
 * and startStuck set timers that the draw methods count down on repaint events; a banner shows
 * while its timer is not negative. On the results screen a pending high score gets a name field.
 * The typed name is stored through checkNameEnterField on Enter and before each scene-loading
 * button, and kept in a static field to fill the next field.
 */
using System;
using UnityEngine;

[Serializable]
public class InGameUIScript : MonoBehaviour
{
    public GUISkin skin;
    public Texture[] texLevelIcons;
    public Texture[] texLevelIconsDemo;
    public Texture texHeaderResults;
    public Texture texHeaderPause;
    public Texture texHeaderBg;
    public Texture[] texMedals;
    public Texture texShade;
    public Texture texRecord;
    public Texture texSuccess;
    public Texture texFail;
    public Texture[] texGo123;
    public Texture texStuck;
    public Texture texTop5;
    public Texture blackBG;
    public Texture allGold;
    public Texture texLoading;
    public Texture[] texTrucks;
    public GameStateScript gameState;
    private CarScript2D car;

    public Texture inGameLogo;
    public Texture gaugeBg;
    public Texture nitroGauge;
    public Texture nitroGaugeOn;
    public Texture nitroGaugeNeedle;
    public Texture rpmGauge;
    public Texture rpmGaugeNeedle;

    public int nitroMeter = 0;

    public Texture[] texMedalsInGame;
    public Texture texTimeBg;

    public Boolean thisIsMenuInstance = false;//this is not the in_game but the open_game window 

    /// <summary>
    /// Both timers start far below zero, so neither banner shows until start321Go or startStuck
    /// sets it.
    /// </summary>
    private float text321Time = -1000;
    private float textStuckTime = -1000;
    /// <summary>
    /// Last countdown digit whose sound was played; a sound plays only when the floored timer falls
    /// below it.
    /// </summary>
    private int lastNumber;
    /// <summary>
    /// Stays null until a pending high-score row is first drawn; then it holds the text typed so
    /// far.
    /// </summary>
    private string inputName = null;
    /// <summary>
    /// Static, so the last stored name outlives this component and fills the name field on a later
    /// results screen.
    /// </summary>
    private static string savedInputName = null;
    public DialogFullScreen awardFormulaDialog = new DialogFullScreen();
    public DialogFullScreen buyFullGameDialog = new DialogFullScreen();

    // Use this for initialization
    void Start()
    {
    }

    void Update()
    {
        // Enter commits the name being typed as the pending high-score name, only while a
        // high score is pending and a name was typed.
        if (Input.GetKeyDown(KeyCode.KeypadEnter) == true || Input.GetKeyDown(KeyCode.Return) == true)
        {
            this.checkNameEnterField();
        }
    }

    void OnGUI()
    {
        // Fetched on every GUI event, so this needs a GameStateScript on the same GameObject; the
        // car is fetched again each time as well.
        gameState = gameObject.GetComponent("GameStateScript") as GameStateScript;
        car = gameState.getCar();

        // Not part of the chain below, so the loading picture can draw together with the in-game
        // GUI.
        if (Application.isLoadingLevel)
        {
            drawLoading();
        }

        if ((this.gameState.isInGame()) && (this.thisIsMenuInstance == false))
        {
            drawTimeAndLimits();
            if (this.gameState.isInResultScreen())
            {
                drawGUIEndResults();
            }
            else
            {
                drawGauges();
                if (gameState.isPaused())
                {
                    drawGUIPause();
                }
                else
                {
                    if (this.text321Time >= 0)
                    {
                        drawGUI321GoText();
                    }
                    if (this.textStuckTime >= 0)
                    {
                        drawStuckText();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Left edge of a 600 px box centred on screen; e.g. 1280 wide gives 640 - 300 = 340.
    /// </summary>
    public int getGUIinitX()
    {
        int screenWidth = (Screen.width >> 1);
        return screenWidth - (600 >> 1);
    }

    /// <summary>
    /// Top edge of a 600 px box centred on screen; e.g. 720 high gives 360 - 300 = 60.
    /// </summary>
    public int getGUIinitY()
    {
        int screenHeight = (Screen.height >> 1);
        return screenHeight - (600 >> 1);
    }

    /// <summary>
    /// Tiles the header background three times, from x = -1024 to 2048, so the strip spans the
    /// screen wherever x is. It returns the height used: the texture height plus 20 px of padding,
    /// e.g. 80 gives 100.
    /// </summary>
    public int drawGUIHeader(int x, int y, Texture tex)
    {
        GUI.Label(new Rect(-1024, y, 1024, tex.height + 20), this.texHeaderBg);
        GUI.Label(new Rect(0, y, 1024, tex.height + 20), this.texHeaderBg);
        GUI.Label(new Rect(1024, y, 1024, tex.height + 20), this.texHeaderBg);

        GUI.Label(new Rect(x, y + 10, tex.width, tex.height), tex);
        return tex.height + 20;
    }

    public void drawGUIEndResults()
    {
        MouseTools.showCursor();
        MenuBuilder.applyScale();
        GUI.skin = skin;
        // Only places 1 to 3, which earn a medal, count as completing the level.
        Boolean didComplete = GameStateScript.main.playerPlace >= 1 && GameStateScript.main.playerPlace <= 3;
        // While either full-screen dialog is still up, the results are not drawn at all.
        if (drawGUIBuyFullGame(didComplete)) return;
        if (drawGUIYouAchievedFormula()) return;

        int initX = (this.getGUIinitX()) - 100;
        int initY = this.getGUIinitY();
        initY = initY + drawGUIHeader(initX, initY, this.texHeaderResults);
        initY = initY + 11;
        UIBuilder.createListBg(new Rect(initX - 80, initY + 20, 600, 10));//top line of results

        if (didComplete)
            GUI.Label(new Rect(initX, initY, this.texSuccess.width / 2, this.texSuccess.height / 2), this.texSuccess);
        else
            GUI.Label(new Rect(initX, initY, this.texSuccess.width / 2, this.texSuccess.height / 2), this.texFail);
        // The success and fail pictures are drawn at half size, so the cursor moves down half of
        // texSuccess's height whichever picture was shown.
        initY = initY + this.texSuccess.height / 2;

        LevelData nextLevel = GameData.getNextLevel(GameStateScript.main.selectedLevel.id);
        int medalShiftX = 480;
        int medalShiftY = -150;
        if (didComplete)//draw the Medal earned
        {
            // Places 1 to 3 map to texMedals indexes 0 to 2.
            Texture medal = this.texMedals[GameStateScript.main.playerPlace - 1];
            GUI.Label(new Rect(initX + medalShiftX - 20, initY + medalShiftY, medal.width, medal.height), medal);
        }

        // GameData returns no next level for the last level, and then the whole next-level panel
        // is skipped.
        if (nextLevel != null)
        {
            UIBuilder.createListBg(new Rect(initX + medalShiftX + 10, initY + medalShiftY + 260, 180, 50));
            if (gameState.didUnlockLevel()) //draw and enable button to next level
                GUI.Label(new Rect(initX + medalShiftX, initY + medalShiftY + 250, 200, 20), "Next level unlocked!", "LargeText");
            else if (!gameState.isNextLevelOpen(GameStateScript.main.selectedLevel.id)) //dont enable button to next level
                GUI.Label(new Rect(initX + medalShiftX, initY + medalShiftY + 245, 200, 20), "You need at least bronce medal\nto unlock the next level:", "SmallText");
            else //draw button to next level
                GUI.Label(new Rect(initX + medalShiftX, initY + medalShiftY + 250, 200, 20), "Next level:", "LargeText");


            GUI.Label(new Rect(initX + medalShiftX, initY + medalShiftY + 275, 210, 20), nextLevel.printableName, "LargeText");
            // Level icons are indexed by level id; the demo build uses its own icon set.
            Texture nextLevelTex = this.texLevelIcons[nextLevel.id];
            if (GameData.isDemoRelease())
                nextLevelTex = this.texLevelIconsDemo[nextLevel.id];
            GUI.Label(new Rect(initX + medalShiftX - 20, initY + medalShiftY + 310, nextLevelTex.width, nextLevelTex.height), nextLevelTex);

            // The button shows only if the level was just unlocked or was already open. The next
            // level is set before selectedLevel.scene is read, so the scene loaded is the next
            // level's.
            if (gameState.didUnlockLevel() || gameState.isNextLevelOpen(GameStateScript.main.selectedLevel.id))
                if (UIBuilder.createButton(new Rect(initX + medalShiftX - 20, initY + medalShiftY + 480, 250, 40), "Race next level!"))//draw and enable next level button
                {
                    this.checkNameEnterField();
                    this.gameState.setInResultScreen(false);
                    this.gameState.setSelectedLevel(GameData.getNextLevel(GameStateScript.main.selectedLevel.id));
                    Application.LoadLevel(GameStateScript.main.selectedLevel.scene);
                }
        }

        initY = initY + 40;
        UIBuilder.createListBg(new Rect(initX, initY, 340, 160));

        initY = initY - 20;
        GUI.Label(new Rect(initX + 120, initY, this.texTop5.width / 2.8f, this.texTop5.height / 2.8f), this.texTop5);
        initY = initY + 41;

        // Three parallel arrays indexed by table position; names and cars are read at each index
        // the times have.
        float[] highScoreTimes = HighScores.getHighScoreTimes(GameStateScript.main.selectedLevel.id);
        string[] highScoreNames = HighScores.getHighScoreNames(GameStateScript.main.selectedLevel.id);
        int[] highScoreCars = HighScores.getHighScoreCars(GameStateScript.main.selectedLevel.id);

        for (int i = 0; i < highScoreTimes.Length; i++)
        {
            float hsTime = highScoreTimes[i];
            string hsName = highScoreNames[i];
            string hsTimeString = TimeTools.getTimeAsString(hsTime);
            // A time of zero or less marks an empty slot: name and time are blanked, so no rank or
            // truck is drawn. A real time with an empty name shows "No name".
            if (hsTime <= 0)
            {
                hsTimeString = string.Empty;
                hsName = string.Empty;
            }
            else if (hsName == string.Empty)
            {
                hsName = "No name";
            }

            if (hsName != string.Empty)
            {
                GUI.Label(new Rect(initX + 25, initY, 200, 20), (i + 1) + ".", "LargeText");
                GUI.Label(new Rect(initX + 280, initY+2, 32,32), this.texTrucks[highScoreCars[i]]);
            }

            // The pending row becomes a text field. inputName is set up once, from the saved name
            // if there is one, else as empty.
            if (HighScores.hasPendingHighScore() && (i == HighScores.getPendingHighScorePosition()))
            {
                if (this.inputName == null && InGameUIScript.savedInputName != null)
                {
                    this.inputName = InGameUIScript.savedInputName;
                }
                else if (this.inputName == null)
                {
                    this.inputName = string.Empty;
                }
                GUI.SetNextControlName("typename");
                string nameInput = GUI.TextField(new Rect(initX + 48, initY - 6, 200, 57), this.inputName);
                // Focus is forced onto the field on every call, so typing always goes to the name.
                GUI.FocusControl("typename");
                //just display 15 chars
                if (nameInput != this.inputName && nameInput.Length < 16)
                {
                    this.inputName = nameInput;
                }
            }
            else
            {
                GUI.Label(new Rect(initX + 50, initY, 200, 20), hsName, "LargeText");
            }
            GUI.Label(new Rect(initX + 200, initY, 200, 20), hsTimeString, "LargeText");

            initY = initY + 31;
        }

        initY = initY + 25;
        this.drawGUIPlayAgain(initX + 30, initY);
    }

    /// <summary>
    /// Does nothing unless a high score is pending and the name is non-empty. Otherwise it stores
    /// the name in HighScores and keeps a copy in the static field for the next results screen.
    /// </summary>
    public void checkNameEnterField()
    {
        if (HighScores.hasPendingHighScore() && (this.inputName != null) && (this.inputName != string.Empty))
        {
            HighScores.setPendingHighScoreName(this.inputName);
            InGameUIScript.savedInputName = this.inputName;
        }
    }

    /// <summary>
    /// Shown only in the demo build, after a medal finish with all levels passed. When
    /// enableLimit(1) returns true, the first new car is unlocked unless it already is. The return
    /// value tells drawGUIEndResults whether the dialog still covers the screen.
    /// </summary>
    public Boolean drawGUIBuyFullGame(Boolean success)
    {
        if (GameData.isDemoRelease() && success != false && HighScores.isAllLevelsPassed())
        {
            if (this.buyFullGameDialog.enableLimit(1))
            {
                if (!GameStateScript.main.hasUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_1]))
                {
                    GameStateScript.main.setUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_1]);
                }
            }

            this.buyFullGameDialog.addButton("Buy Full Game!");
            this.buyFullGameDialog.draw();
            if (this.buyFullGameDialog.wasButtonPressed())
            {
                GameData.openBuyGamePage();
            }
            return this.buyFullGameDialog.isEnabled();
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Shown in the full build once all medals are gold and the third car is still locked. When the
    /// dialog is no longer enabled, the unlock is granted, and from then on the check fails so the
    /// results draw. This method still returns true on that frame.
    /// </summary>
    public Boolean drawGUIYouAchievedFormula()
    {
        if (GameData.isDemoRelease() == false && HighScores.isAllMedalsGold())
        {
            if (GameStateScript.main.hasUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_3]) == false)
            {
                this.awardFormulaDialog.enableLimit(1);
                this.awardFormulaDialog.draw();
                if (this.awardFormulaDialog.isEnabled() == false)
                {
                    GameStateScript.main.setUnlock(GameData.unlocks[GameData.UNLOCK_TYPE_NEWCAR_3]);
                }
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Three buttons stacked 40 px apart. Each stores the typed name first, because each one leaves
    /// the results screen.
    /// </summary>
    public void drawGUIPlayAgain(int x, int y)
    {
        Screen.showCursor = true;
        Boolean buttonPressed = UIBuilder.createButton(new Rect(x, y, 250, 40), "Race again!");
        if (buttonPressed)
        {
            this.checkNameEnterField();
            // Result and pause flags are cleared before the current level's scene is reloaded.
            this.gameState.setInResultScreen(false);
            this.gameState.setPaused(false);
            Application.LoadLevel(GameStateScript.main.selectedLevel.scene);
        }

        buttonPressed = UIBuilder.createButton(new Rect(x, y + 40, 250, 40), "Select other level");
        if (buttonPressed)
        {
            this.checkNameEnterField();
            this.moveToLevelMenu();
        }
        buttonPressed = UIBuilder.createButton(new Rect(x, y + 80, 250, 40), "Back to main menu");
        if (buttonPressed)
        {
            this.checkNameEnterField();
            this.moveToMainMenu();
        }
    }

    /// <summary>
    /// Clears the in-game, paused and result flags before loading the menu scene.
    /// </summary>
    private void moveToMainMenu()
    {
        this.gameState.setInGame(false);
        this.gameState.setPaused(false);
        this.gameState.setInResultScreen(false);
        Application.LoadLevel("MenuBgScene3D");
    }

    private void moveToLevelMenu()
    {
        this.gameState.setInGame(false);
        this.gameState.setPaused(false);
        this.gameState.setInResultScreen(false);
        // Same as moveToMainMenu, but MenuManager is first told to open at level selection.
        MenuManager.setStartFrom(MenuManager.START_FROM_LEVEL_SELECT);
        Application.LoadLevel("MenuBgScene3D");
    }

    public void drawGUIPause()
    {
        Screen.showCursor = true;
        MenuBuilder.applyScale();
        GUI.skin = skin;
        // A quarter-screen offset from the centred box; e.g. 1280x720 puts the menu at x = 340 +
        // 320 = 660 and y = 60 + 180 = 240.
        int initX = this.getGUIinitX() + (Screen.width / 4);
        int initY = this.getGUIinitY();
        initY = initY + (Screen.height / 4);
        this.drawGUIHeader(initX, initY, this.texHeaderPause);

        initY = initY + (this.texHeaderPause.height + 30);

        UIBuilder.createListBg(new Rect(initX - 10, initY, 300, 150));

        Boolean buttonPressed = UIBuilder.createButton(new Rect(initX, initY, 250, 40), "Continue");
        if (buttonPressed)
        {
            // Continue hides the cursor again and unpauses; Restart does the same and then reloads
            // the level scene.
            Screen.showCursor = false;
            this.gameState.setPaused(false);
        }

        buttonPressed = UIBuilder.createButton(new Rect(initX, initY + 40, 250, 40), "Restart level");
        if (buttonPressed)
        {
            Screen.showCursor = false;
            this.gameState.setPaused(false);
            Application.LoadLevel(GameStateScript.main.selectedLevel.scene);
        }

        buttonPressed = UIBuilder.createButton(new Rect(initX, initY + 80, 250, 40), "Select other level");
        if (buttonPressed)
        {
            this.moveToLevelMenu();
        }


        buttonPressed = UIBuilder.createButton(new Rect(initX, initY + 120, 250, 40), "Back to main menu");
        if (buttonPressed)
        {
            this.moveToMainMenu();
        }

    }

    /// <summary>
    /// 3.9999 floors to 3, 2, 1 and 0 for about a second each. lastNumber starts at 4, so the first
    /// drawn digit plays its sound at once. The countdown flag stays set until digit 0 is reached.
    /// </summary>
    public void start321Go()
    {
        gameState = gameObject.GetComponent("GameStateScript") as GameStateScript;
        this.text321Time = 3.9999f;
        this.lastNumber = 4;
        gameState.setInStartCountdown(true);
    }

    public void drawGUI321GoText()
    {
        GUI.skin = skin;
        int initX = this.getGUIinitX() + (Screen.width / 3);
        int initY = this.getGUIinitY();
        initY = initY + (Screen.height / 3);

        int current = (int)Mathf.Floor(this.text321Time);
        // texGo123 is indexed by the floored timer, so it needs four entries, with index 0 as the
        // final picture.
        Texture tex = this.texGo123[current];
        GUI.Label(new Rect(initX, initY, tex.width, tex.height), tex);

        if (current < this.lastNumber)
        {
            gameState = gameObject.GetComponent("GameStateScript") as GameStateScript;
            // Digit 0 plays the go sound and ends the start countdown; digits 3 to 1 play the
            // other announcer sound.
            if (current == 0)
            {
                this.gameState.announcer.playSound(this.gameState.announcer.goSound);
                this.gameState.setInStartCountdown(false);
            }
            else
            {
                this.gameState.announcer.playSound(this.gameState.announcer.timeRunningOutSound);
            }
            this.lastNumber = current;
        }

        // OnGUI runs for several events a frame; only the repaint counts the time down.
        if (Event.current.type == EventType.Repaint)
            this.text321Time = this.text321Time - Time.deltaTime;
    }

    public void startStuck()
    {
        gameState = gameObject.GetComponent("GameStateScript") as GameStateScript;
        // The banner lasts at most three seconds of repaints.
        this.textStuckTime = 3;
    }

    public void drawStuckText()
    {
        GUI.skin = skin;
        int initX = this.getGUIinitX();
        int initY = this.getGUIinitY();
        initY = initY + (Screen.height / 5);

        Texture tex = this.texStuck;
        GUI.Label(new Rect(initX, initY, tex.width, tex.height), tex);
        if (Event.current.type == EventType.Repaint)
            this.textStuckTime = this.textStuckTime - Time.deltaTime;

        // The banner is hidden early, by setting the timer below zero, as soon as the car is no
        // longer resetting.
        if (!car.isPlayerReseting)
        {
            this.textStuckTime = -1;
        }
    }

    public void drawGauges(){

        // Background anchored to the right edge, 20 px in from it and 20 px above the top.
        GUI.Label(new Rect(Screen.width-gaugeBg.width + 20, -20, gaugeBg.width, gaugeBg.height), gaugeBg);

        float scale = 1.5f;
        // The nitro gauge is drawn at 1/1.5 of its size against the right edge; the RPM gauge sits
        // to its left at 0.75/1.5, or half size.
        int initX = (int)(Screen.width - nitroGauge.width/scale);
        int initY = 0;


        GUI.Label(new Rect(initX - rpmGauge.width / scale * .75f + 30, initY, rpmGauge.width / scale * .75f, rpmGauge.height * .75f / scale), rpmGauge);

        //RPM NEEDLE
        float needleScale = .6f;
        float engineRPM = car.engineRPM;
        // RPM maps to degrees as rpm / 30 - 175; e.g. 3000 rpm gives 100 - 175 = -75, and 0 rpm
        // gives -175.
        engineRPM = engineRPM / 30;
        float needleRotation = engineRPM - 175;
        float rx = initX - rpmGauge.width / scale * .75f *.5f + 30 - 5;
        float ry = initY + rpmGauge.height / scale * .75f *.5f;

        // This TRS has zero translation, no rotation and unit scale, so it is identity.
        // RotateAroundPivot then adds the rotation about the needle's pivot.
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));
        GUIUtility.RotateAroundPivot(needleRotation, new Vector2(rx, ry));
        // The rect is offset so the texture's pivot point, 22 px across and height - 30 px down,
        // scaled, lands on (rx, ry).
        GUI.Label(new Rect(rx - 22 / scale * needleScale, ry - (rpmGaugeNeedle.height - 30) / scale * needleScale, rpmGaugeNeedle.width / scale * needleScale, rpmGaugeNeedle.height / scale * needleScale), rpmGaugeNeedle);

        // The matrix is reset so later GUI is not drawn rotated.
        GUI.matrix = Matrix4x4.identity; 

        //NITRO NEEDLE
        if (car.nitroCounter > 0) {
            GUI.Label(new Rect(initX, initY, nitroGauge.width / scale, nitroGauge.height / scale), nitroGaugeOn);
        }
        else {
            GUI.Label(new Rect(initX, initY, nitroGauge.width / scale, nitroGauge.height / scale), nitroGauge);
        }
            needleScale = .8f;
            // Nitro maps to 90 - 1.65 * counter degrees; e.g. 0 gives 90 and 100 gives -75.
            needleRotation = car.nitroCounter * -1 * 1.65f +90;
                rx = initX + nitroGauge.width / scale *.5f - 5;
                ry = initY + nitroGauge.height / scale *.5f;

            GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(1, 1, 1));
            GUIUtility.RotateAroundPivot(needleRotation, new Vector2(rx, ry));
            GUI.Label(new Rect(rx - 28 / scale * needleScale, ry - 30 / scale * needleScale, nitroGaugeNeedle.width / scale * needleScale, nitroGaugeNeedle.height / scale * needleScale), nitroGaugeNeedle);

            GUI.matrix = Matrix4x4.identity;

    }

    public void drawInGameLogo()
    {
        int initX = 0;
        int initY = 0;
        float scale = 0.7f;
        // Logo drawn at the top-left corner at 70% size.
        GUI.Label(new Rect(initX, initY, inGameLogo.width * scale, inGameLogo.height * scale), inGameLogo);
    }

    public void drawLoading()
    {
        // Centres the loading texture on screen.
        int initX = (int)((Screen.width * 0.5f) - (texLoading.width * 0.5f));
        int initY = (int)((Screen.height * 0.5f) - (texLoading.height * 0.5f));
        GUI.Label(new Rect(initX, initY, texLoading.width, texLoading.height), texLoading);
    }

    public void drawTimeAndLimits()
    {
        int initX = 20;
        // The bar sits 90 px above the bottom edge. It shows the current time, then one medal per
        // target time, spaced by the medal width plus 10 px.
        int initY = Screen.height-90;
        int medalWidth = this.texMedalsInGame[0].width;
        int medalHeight = this.texMedalsInGame[0].height;

        GUI.skin = skin;
        GUI.matrix = Matrix4x4.identity;//for rotation and scaling purpose

        float scale = 0.65f;
        GUI.Label(new Rect(0, Screen.height-texTimeBg.height*scale, texTimeBg.width*scale, texTimeBg.height*scale), texTimeBg);
        UIBuilder.createShadedLabel(new Rect(initX + 4, initY, 200, 20), "Time:", "LargeText");
        UIBuilder.createShadedLabel(new Rect(initX + 4, initY + 22, 200, 20), this.getSecondTimeString(gameState.currentTime), "LargeText");
        initX = initX + 110;

        for (int i = 0; i < this.texMedals.Length; i++)
        {
            Texture medal = this.texMedalsInGame[i];
            GUI.Label(new Rect(initX, initY, medal.width, medal.height), medal);
            // Each medal's time label sits 70% of the way down the medal.
            Rect rect = new Rect(initX + 5, initY + (medalHeight * 0.7f), 200, 20);
            UIBuilder.createShadedLabel(rect, this.getSecondTimeString(gameState.medalTimes[i]), "LargeText");
            initX = initX + (medalWidth + 10);
        }

    }

    /// <summary>
    /// Formats seconds as [m:]ss:hh. Minutes are left out when zero, and seconds and hundredths are
    /// always two digits. E.g. 75.5 gives 1, 15 and floor(7550 % 100) = 50, so "1:15:50"; 9.25
    /// gives "09:25".
    /// </summary>
    public string getSecondTimeString(float time)
    {
        int minutes = (int)(time / 60);
        int seconds = (int)(time % 60);
        int hundredth = (int)(Mathf.Floor((time * 100) % 100));

        string timeString = string.Empty;
        if (minutes > 0)
            timeString = timeString + minutes + ":";
        if (seconds < 10)
            timeString = timeString + "0";
        timeString = timeString + seconds;
        timeString = timeString + ":";
        if (hundredth < 10)
            timeString = timeString + "0";
        timeString = timeString + hundredth;

        return timeString;
    }

    public void Main()
    {
    }
}
