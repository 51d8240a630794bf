/*
 * Draws the main menu on every OnGUI call and runs game activation for consumer releases. Awake
 * loads any saved license, may start a registry-based activation right away, and fills the two
 * dialogs. OnGUI hides the Race, Settings and Instructions buttons while a dialog is open or, in a
 * consumer release, until a license is valid. After drawing both dialogs it calls
 * handleLisVerification, which polls for a submitted form or a server reply. The dialogs'
 * enabled-times counters decide whether a submission is pending, and allowActRetry clears them
 * after a failed reply.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[System.Serializable]
public class MainMenuHandler : AbstractMenuHandler {

	public GameObject nextMenu;
	public GameObject setupMenu;
	public GameObject helpMenu;
	public Texture logoImage;
	public Texture logoBg;
	public Texture privotroLogo;
	public Texture norronorLogo;
	public Shader cardDetectShader;
	
	/// <summary>
	/// CPS component on the same GameObject. Requests go through this instance, while license state
	/// is read through CPS static methods.
	/// </summary>
	private CPS cps;

	public DialogGeneralForm activationFormDialog;
	public DialogGeneralText activationResultDialog;

	public MainMenuHandler() {
		activationFormDialog = new DialogGeneralForm();
		activationResultDialog = new DialogGeneralText();
	}
	
	public override void Awake() {
		base.Awake();
		cps = (CPS)GetComponent(typeof(CPS)); // get licenceStatus script (should be there)
		
		if(GameData.isConsumerRelease()) { // check only if some version is consumer release
			if(!CPS.isVerified()) cps.checkForSavedLis(); //Check for earlier Saved Lis ()
			// The count 2 matches the limit passed to enableLimit(2) in handleLisVerification,
			// which gates showing a server reply.
			if(CPS.isVerified()) activationResultDialog.setEnabledTimes(2); // If we have Already verified so disbled the dialog permanently
			if(!CPS.isVerified() && GameData.isDistributedBySteam()) tryStmAct();
		}
		
		// Setup the activation form dialog and result dialog
		activationFormDialog.setHeader("Game Activation");
		activationFormDialog.setHeaderInfo("Please enter your personal license code, your name and email.");
		// Field order matters: handleLisVerification sends fields 0, 1 and 2 as license code, name
		// and email. Name and email are prefilled from saved values.
		activationFormDialog.addField("License Code:", String.Empty);
		activationFormDialog.addField("Name:", CPS.getSavedUsername());
		activationFormDialog.addField("Email:", CPS.getSavedEmail());
		activationFormDialog.setFooterInfo("Please use your real email, we can send you your license code incase you happen to lose it.");
		activationFormDialog.continueText = "Send Activation";
				
		if(GameData.isDistributedByNorronor()){
			// setActiveContent picks from this array: 0 while waiting, 1 on success, 2 to 5 for
			// the error cases in handleLisVerification, and 6 when tryStmAct finds no key in the
			// registry. If neither distribution check matches, no content is set.
			activationResultDialog.setContent("Game Activation", new String[] {"Contacting license server...",  // ResultActId == 0
																			   "Your license has been verified succesfully!", // ResultActId == 1
		                                                                           "This license number is not valid. Please check your typing.\n\nYou can paste the the key from clipboard while inputting text by pressing the Control-V.", 
		                                                                           "This license number has been used too many times. Are you sure this is your personal lisence key?",
		                                                                           "Network error while contacting the lisence server, please check your intenet connection and try again",
																				   "The Activation server has temporary error, please try activation again after few minutes.", // ResultActId == 5
																				   "This version of the game is not properly installed to proper host system, please contact the distributor."});
		}
		else if(GameData.isDistributedBySteam()){
			activationResultDialog.setContent("Game Activation", new String[] {"Contacting license server...",  // ResultActId == 0
	                                                                           "Your license has been verified succesfully!", // ResultActId == 1 
	                                                                           "This license number is not valid. Please contact the distributor.", // ResultActId == 2
	                                                                           "This license number has been used too many times. Please contact the distributor.", // ResultActId == 3
	                                                                           "Network error while contacting the license server, please check your intenet connection and try again", // ResultActId == 4
	                                                                           "The license server has temporary error, please try activation again after few minutes.", // ResultActId == 5
																			   "This version of the game is not properly installed to proper host system, please contact the distributor."});
		}
	}

	public void OnGUI() {
		// Header overflow scales with screen width. For example, a 512x256 logo on a
		// 1300-pixel-wide screen gives 0.5 * 1300 / 2.6 = 250 pixels by which the menu is pulled
		// up under the header.
		MenuBuilder.startMenu(logoImage, logoBg, 600, ((float)logoImage.height / logoImage.width) * Screen.width / 2.60f);

		// True whenever either activation dialog is open. It also hides the Activate and Exit
		// buttons below.
		bool showMenu = activationFormDialog.isEnabled() || activationResultDialog.isEnabled();
		bool showMainMenu = true;

		if(GameData.isConsumerRelease()) { // show everything if this is licensed version
			if(!CPS.hasValidLis()) showMainMenu = false;
		}

		if(showMenu) showMainMenu = false; 
		
		
		if(showMainMenu) {
			if(MenuBuilder.createButton("Race")) if(showMainMenu) MenuManager.changeMenu(nextMenu);
			
			// demo release uses this
			if(GameData.isDemoRelease()) if(MenuBuilder.createButton("Buy Full Version!")) if(showMainMenu) GameData.openBuyGamePage();
			
			if(MenuBuilder.createButton("Settings")) if(showMainMenu) MenuManager.changeMenu(setupMenu);
			if(MenuBuilder.createButton("Instructions")) if(showMainMenu) MenuManager.changeMenu(helpMenu);


			
			// consumer release uses this
			if(GameData.isConsumerRelease()) { // only licensed version checks for updates
				VersionUpdater versionChecker = (VersionUpdater)GetComponent(typeof(VersionUpdater));
				if(versionChecker.isUpdateAvailable()) {
					if(showMainMenu) if(MenuBuilder.createButton("Update available!")) versionChecker.openWebUpdate();
				}
			}
		}
		
		if(!showMenu) {
			// The form-based distribution opens the form once through enableLimit(1) and switches
			// to windowed mode. The registry-based one re-reads the registry and sends again.
			if(GameData.isConsumerRelease() && !CPS.hasValidLis()) if(MenuBuilder.createButton("Activate Game")) {
				if(GameData.isDistributedByNorronor()) {
					activationFormDialog.enableLimit(1);
					Screen.fullScreen = false;
				}
				if(GameData.isDistributedBySteam()) {
					tryStmAct();
				}
			}
			
			if(MenuBuilder.createButton("Exit")) {
				if(GameData.isDemoRelease()) GameData.openAfterDemoPage();

				Application.Quit();
			}
		}
		
		// Check system quality and give warning if the system is too slow to use visually demanding quality settings
		if(GraphicsCardDetector.tooGoodQualityWithSluggishCard(cardDetectShader)) 	MenuBuilder.createShadedLabel(
						"Selected Quality setting \"" + QualitySettings.currentLevel + "\" may not be optimal for your system.\n" +
						"You may want to lower the Quality setting to 'Fastest' in the settings menu.",
						600, "smallText");
		
		// activation codes, etc
		activationFormDialog.draw();
		// Drawn after the menu buttons, so they appear on top within the same scaled layout.
		activationResultDialog.draw();

		// Undoes the scale from MenuBuilder.startMenu, so the logo buttons below sit at absolute
		// screen positions 60 pixels above the bottom.
		MenuBuilder.removeScale();
		
		handleLisVerification();

		// lower logo bar
		if(UIBuilder.createImageButton(new Rect(Screen.width/3 - norronorLogo.width/4,Screen.height-60,norronorLogo.width,norronorLogo.height), norronorLogo, "smallLogo")) Application.OpenURL("http://www.norronor.example");
		if(UIBuilder.createImageButton(new Rect(Screen.width*2/3 - privotroLogo.width/4,Screen.height-60,privotroLogo.width,privotroLogo.height), privotroLogo, "smallLogo")) Application.OpenURL("http://www.privotro.example");
				
		MenuBuilder.endMenu();
	}
	
	// Controls the activation dialog flow
	private void handleLisVerification() {
		// Works in two phases. Before verification starts, a form counts as submitted when both
		// dialogs are closed and the form has been enabled at least once. Once CPS has a reply, it
		// picks the result text.
		if(GameData.isConsumerRelease()) {
			if(CPS.hasNotStartedVerifying()) {
				if(GameData.isDistributedByNorronor() && !activationFormDialog.isEnabled() && !activationResultDialog.isEnabled() && activationFormDialog.getEnabledTimes() > 0) { // user has pressed the send Activation button on dialog
					// The result dialog then shows the waiting text, with continue disabled until
					// a reply arrives.
					cps.sendActMsg(activationFormDialog.getValueOfField(0), activationFormDialog.getValueOfField(1), activationFormDialog.getValueOfField(2));
					activationResultDialog.enable();
					activationResultDialog.setActiveContent(0);
					activationResultDialog.continuePossibility = false;
				}
			}
			else if(cps.hasReceivedActReply()) {
				if(activationResultDialog.enableLimit(2)) { // allow only 2 times
					if(CPS.hasValidLis()) activationResultDialog.setActiveContent(1); // License is valid
					else { // License wasn't valid, check the possible error and show that error text
						// Errors are tested in a fixed precedence: network, then server, then
						// overuse, then invalid. When wasOwnError() is true, none of these sets
						// content, so the dialog keeps its previous text.
						if(CPS.wasNetError()) activationResultDialog.setActiveContent(4); // network error
						else if(CPS.wasServerError()) activationResultDialog.setActiveContent(5); // Server error
						else if(CPS.wasOverusedError()) activationResultDialog.setActiveContent(3); // overused
						else if(!CPS.wasOwnError()) activationResultDialog.setActiveContent(2); // invalid

						allowActRetry();
					}
					
					activationResultDialog.continuePossibility = true;
				}
			}
		}
	}
	
	private void tryStmAct() {
		string key = WinRegistryManager.getUserRegistryValue("Software/PrivoTro/Monster Trucks Nitro/LicenseKey", null);
		string username = WinRegistryManager.getUserRegistryValue("Software/PrivoTro/Monster Trucks Nitro/Name", "unknown");
		string email = WinRegistryManager.getUserRegistryValue("Software/PrivoTro/Monster Trucks Nitro/Email", "unknown");

		// With a key, it sends the activation and shows the waiting text. Without one, it shows
		// text 6, allows continuing, and marks the license invalid without sending anything.
		if(key != null) {
			cps.sendActMsg(key, username, email);
			activationResultDialog.enable();
			activationResultDialog.setActiveContent(0);
			activationResultDialog.continuePossibility = false;
		}
		else {
			activationResultDialog.enable();
			activationResultDialog.setActiveContent(6);
			activationResultDialog.continuePossibility = true;
			
			CPS.setHasInvalidLis();
		}
	}
	
	/// <summary>
	/// Both counters go to 0. Because the send check in handleLisVerification needs
	/// getEnabledTimes() &gt; 0, no resend happens until the user opens the form again.
	/// </summary>
	private void allowActRetry() { // allow retry
		CPS.setRetryVerification();
		activationFormDialog.setEnabledTimes(0);
		activationResultDialog.setEnabledTimes(0);
	}
	
	public override void Main() {
	}
}
