// The start's menus as the code finds them: the NGUI main menu's panels under "Panel (Parent)" (each shown at the
// centre and parked above the screen; its group-2 tween brings it in, its group-1 tween takes it out, and each tells
// the panel's visible flag when done), their buttons (a click calls the menu's handler and plays the tweens from one
// panel to the next), the in-game pause and tactics panels, the tooltip windows (kept at the root, so that activating
// a menu does not show them), the older EZ GUI menu under "PanelController", and the objects that run by themselves
// (camera mover, menu swirl, ads, samples, Twitter's listener, CFX effects). Objects other parts build are shared (Place, Ensure).
using System.Linq;
using UnityEngine;

namespace Start
{
	/// <summary>What the scene's buttons carry: a click (and, for a checkbox, its start, as NGUI's checkbox reports its
	/// first state) calls the function by name on the target, passing the button as NGUI's UIButtonMessage does, or the
	/// set argument as the game's own string senders do.</summary>
	public class ButtonMessage : MonoBehaviour
	{
		public GameObject target;
		public string functionName;
		public string argument;
		public bool atStart;

		void Start() { if (atStart) OnClick(); }

		void OnClick() { Player.Send(target, functionName, (object)argument ?? gameObject); }
	}

	public static partial class Scene
	{
		static readonly Vector3 Parked = new Vector3(0, 2000, 0);
		static readonly string[] tipBlocks = { "randomize", "nuke", "blackhole", "bombblock", "clearonecolor", "fireblock", "mysteryblock",
			"scoremultiplier", "timebonus", "xblock", "FacebookBlock", "TwitterBlock", "RateUs", "QuestionBlock", "GameModeTimed",
			"GameModeFreePlay", "GameModeArcade", "GameModePuzzle", "CoinsBlock1", "CoinsBlock2", "CoinsBlock3", "PuzzleBlock2", "PuzzleBlock3" };

		static void Menu() {
			string m = MenuPath + "/";
			GameObject parent = Place(MenuPath);
			GameObject main = MenuPanel(m + "Panel (Main Menu)");
			GameObject modes = MenuPanel(m + "Panel (Game Modes)");
			GameObject powerUps = MenuPanel(m + "Panel (PowerUps)", Place("Game State Object/PowerUpListController"));
			GameObject shop = MenuPanel(m + "Panel (Purchase Consumables)");
			GameObject coins = MenuPanel(m + "Panel (Purchase Coins)");
			GameObject coOp = MenuPanel(m + "Panel (ChallengeCoOp)");
			GameObject create = MenuPanel(m + "Panel (CreateChallenge)");
			GameObject puzzle1 = MenuPanel(m + "Panel (Puzzle1)");
			GameObject puzzle2 = MenuPanel(m + "Panel (Puzzle2)");
			GameObject summary = MenuPanel(m + "Panel (Game Summary)");
			GameObject achievements = MenuPanel(m + "Panel (Achievements)");
			MenuPanel(m + "Panel (CreateChallengeNP)");
			// The friend list and the challenge list slide in from just below their place, as each places its login prompt
			// where the panel is in the slide's first frame.
			foreach (GameObject p in new[] { create, Place(m + "Panel (Challenges)") }) Tween(p, 2, new Vector3(0, -100, 0), Vector3.zero, p, "PanelEnable");
			foreach (string p in new[] { "PowerUps", "Purchase Coins", "ChallengeCoOp", "CreateChallenge", "CreateChallengeNP", "Game Summary" })
				Place(m + "Panel (" + p + ")/FacebookPopupPosition");
			Ensure<UILabel>(Place(m + "Panel (CreateChallenge)/Panel (Content)/Label (Title)"));
			MenuLoad load = Ensure<MenuLoad>(parent);
			load.tweenTarget = main;
			load.tweenGroup = 2;

			// The main menu: the Facebook button's visibility follows the session; it sits on no panel, over every one.
			GameObject facebook = Place(m + "Button (FaceBookLogin)");
			Message(facebook, parent, "LogIntoFacebook");
			Ensure<MainMenuFacebookButton>(Place("Game State Object")).facebookButton = facebook; // polls on an object a game leaves on
			Place(m + "Panel (Main Menu)/Sprite (Title_VEX)");
			Help(m + "Panel (Main Menu)/Button (Facebook Help)", "TooltipFaceBook");
			Message(Button(m + "Panel (Main Menu)/Button (Play)", main, modes), parent, "SetSelectionModeToggle");
			Button(m + "Panel (Main Menu)/Button (Shop)", main, shop);
			Button(m + "Panel (Main Menu)/Button (Coins)", main, coins);
			Button(m + "Panel (Main Menu)/Button (Challenges)", main, coOp);
			Button(m + "Panel (Main Menu)/Button (Achievements)", main, achievements);
			Button(m + "Panel (Achievements)/Button (Back)", achievements, main);

			// Game modes: each mode button records the mode and goes on to the power-ups (Puzzle to its packs); the
			// selection checkboxes save the choice (and report their first state at start).
			foreach (string mode in new[] { "Timed", "Freeplay", "Arcade", "Puzzle" }) {
				Message(Button(m + "Panel (Game Modes)/Button (" + mode + ")", modes, mode == "Puzzle" ? puzzle1 : powerUps), parent, mode + "Button");
				Help(m + "Panel (Game Modes)/Button (" + mode + " Help)", "Tooltip" + (mode == "Freeplay" ? "FreePlay" : mode));
			}
			foreach (string box in new[] { "Draw", "Tap" }) Message(Place(m + "Panel (Game Modes)/Selection Mode/Checkbox (" + box + ")"), parent, "UpdateSelectionModeToggle").atStart = true;
			Help(m + "Panel (Game Modes)/Button (Selection Help)", "TooltipBlockSelection_Help");
			Button(m + "Panel (Game Modes)/Button (Back)", modes, main);
			Message(Button(m + "Panel (PowerUps)/Button (Start)", powerUps, null), parent, "StartGame");
			Button(m + "Panel (PowerUps)/Button (Back)", powerUps, modes);
			Button(m + "Panel (Puzzle1)/Button (Back)", puzzle1, modes);
			Button(m + "Panel (Puzzle2)/Button (Back)", puzzle2, puzzle1);

			// Shops: the coin packs, their help, the social rewards; challenges: the kind of match.
			Button(m + "Panel (Purchase Consumables)/Button (Back)", shop, main);
			for (int i = 1; i <= 3; i++) {
				Message(Place(m + "Panel (Purchase Coins)/Button (Coin Pack " + i + ")"), parent, "PurchaseCoinPack" + i);
				Help(m + "Panel (Purchase Coins)/Button (Coin Pack " + i + " Help)", "TooltipCoin" + i);
			}
			Ensure<PurchaseItemsRateUs>(Place(m + "Panel (Purchase Coins)/Button (Rate Us)"));
			Ensure<PurchaseItemsFacebookPost>(Place(m + "Panel (Purchase Coins)/Button (Facebook Post)"));
			Ensure<PurchaseItemsTwitterPost>(Place(m + "Panel (Purchase Coins)/Button (Twitter Post)"));
			Button(m + "Panel (Purchase Coins)/Button (Back)", coins, main);
			Message(Button(m + "Panel (ChallengeCoOp)/Button (Challenge)", coOp, create), parent, "ChallengToggle");
			Message(Button(m + "Panel (ChallengeCoOp)/Button (CoOp)", coOp, create), parent, "CoOpToggle");
			Button(m + "Panel (ChallengeCoOp)/Button (Back)", coOp, main);
			Button(m + "Panel (CreateChallenge)/Button (Back)", create, coOp);
			Goes(Place(m + "Panel (Game Summary)/Button (Next)"), 1, summary); // its group 2 goes where the summary says
			Button(m + "Panel (Game Summary)/Button (Main)", summary, main);
			Message(Button(m + "Panel (Game Summary)/Button (Retry)", summary, null), parent, "StartGame"); // the puzzle just played again
			Button(m + "Panel (Game Summary)/Button (PuzzleNext)", summary, puzzle2); // that pack's puzzles
			// The buttons that bring the main menu back refresh its coins and Facebook button (Next brings it after a challenge).
			foreach (string p in new[] { "Achievements", "Game Modes", "Purchase Consumables", "Purchase Coins", "ChallengeCoOp", "Challenges" }) Message(Place(m + "Panel (" + p + ")/Button (Back)"), main, "MenuLoad");
			foreach (string b in new[] { "Next", "Main" }) Message(Place(m + "Panel (Game Summary)/Button (" + b + ")"), main, "MenuLoad");
			// Help beside the coin panel's rewards and the kinds of match (these two show the text set on the button).
			Help(m + "Panel (Purchase Coins)/Button (Rate Us Help)", "TooltipRateVexBlocks");
			Help(m + "Panel (Purchase Coins)/Button (Facebook Post Help)", "TooltipFacebookPost");
			Help(m + "Panel (Purchase Coins)/Button (Twitter Post Help)", "TooltipTwitterPost");
			Help(m + "Panel (ChallengeCoOp)/Button (Challenge Help)", "TooltipChallenge_Help").displayText = "A challenge is won by beating the sender's score.";
			Help(m + "Panel (ChallengeCoOp)/Button (CoOp Help)", "TooltipCoOp_Help").displayText = "A co-op match is won when both scores together reach the score required.";

			// The pause panel (shown when the in-game menu is) and its tactics help (parked until the tactics button).
			string pause = "nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Pause)/";
			string tactics = "nGUIInGame/Camera/Anchor/InGamePanel (Parent)/Panel (Tactics In Game)";
			GameObject hud = Place("HUD"), pausePanel = Place(pause.TrimEnd('/')), tacticsPanel = Place(tactics);
			Slide(pausePanel, null);
			Slide(tacticsPanel, null).transform.localPosition = Parked;
			Message(Place(pause + "Button (Resume)"), hud, "ResumeGame").argument = "Button (Resume)";
			Message(Place(pause + "Button (Quit)"), hud, "QuitToMain");
			Message(Place(pause + "Button (Retry)"), hud, "RetryPuzzle");
			foreach (string panel in new[] { m + "Panel (Main Menu)/", pause }) // the summary shows the main menu's pair
				foreach (string sound in new[] { "On", "Off" }) Message(Place(panel + "Button (Sound " + sound + ")"), hud, "ToggleSound");
			Ensure<ToolTipShowPauseMenu>(Place(pause + "Button (Help)"));
			Ensure<UIButtonTween>(Place(pause + "Button (Tactics)")).tweenGroup = 2;
			Goes(Place(pause + "Button (Tactics)"), 1, pausePanel);
			GameObject selection = Place(pause + "Selection Mode Pause Menu");
			foreach (string box in new[] { "Draw", "Tap" }) Message(Place(pause + "Selection Mode Pause Menu/Checkbox (" + box + " Pause Menu)"), selection, "UpdateSelectionModeToggle").atStart = true;
			Ensure<PauseMenuSelectionModeToggle>(selection);
			Message(Place(tactics + "/Panel (Content)/Button (Resume from Tactics)"), hud, "ResumeGame").argument = "Button (Resume from Tactics)";
			Button(tactics + "/Panel (Content)/Button (Back)", tacticsPanel, pausePanel);

			// The tooltip windows: a tap on one closes it.
			ToolTip<UITooltip, ToolTipHide>("ToolTip", tipBlocks);
			ToolTip<UIToolTipFacebook, ToolTipFacebookHide>("ToolTipFacebook", "FacebookBlock");
			ToolTip<UIToolTipChallenge, ToolTipChallengeHide>("ToolTipChallenge");
			Ensure<UIButtonTween>(Place("ToolTipChallenge")).tweenGroup = 1; // the code points it at the panel a match was sent from
			Goes(Place("ToolTipChallenge"), 2, coOp); // where the match began
			ToolTip<UIToolTipChallengeComplete, ToolTipChallengeCompleteHide>("ToolTipChallengeComplete");
			Ensure<ToolTipRateUsHide>(Place("ToolTipRateUs/Button (Positive)")).rateType = "Positive";
			Ensure<ToolTipRateUsHide>(Place("ToolTipRateUs/Button (Negative)")).rateType = "Negative";
			ToolTip<UIToolTipRateUs, ToolTipRateUsHide>("ToolTipRateUs").rateType = "None";
			ToolTip<UIToolTipPauseMenu, ToolTipPauseMenuHide>(pause + "ToolTipPauseMenu", "QuestionBlock");

			Legacy();
			ByThemselves();
		}

		// The older EZ GUI menu: its buttons call the menu's scripts by name; its prompts and message windows start hidden.
		static void Legacy() {
			const string pc = "PanelController/";
			GameObject controller = Place("PanelController");
			foreach (string t in new[] { "CoinsText", "MessagePanel/MessageHeader", "MessagePanel/MessageDescription", "ShopPanel/MessageWindow/MessageHeader",
				"ShopPanel/MessageWindow/MessageDescription", "ChallengePanel/MessageWindow/MessageHeader", "ChallengePanel/MessageWindow/MessageDescription" })
				Ensure<SpriteText>(Place(pc + t));
			foreach (string t in new[] { "EmailTextField", "PasswordTextField", "ConfirmPasswordTextField" }) Ensure<UITextField>(Place(pc + "NewAccountPanel/EmailPanel/" + t));
			foreach (string t in new[] { "EmailTextBox", "NameTextBox" }) Ensure<UITextField>(Place(pc + "InvitePanel/EmailInviteElements/" + t));
			Ensure<UIStateToggleBtn>(Place(pc + "GameModesPanel/TapMode/TapSelection"));
			Ensure<UIStateToggleBtn>(Place(pc + "GameModesPanel/DrawMode/DrawSelection"));
			foreach (string t in new[] { "AddCoinsPanel/MessageWindow", "AddCoinsPanel/ProcessTrasactionWindow", "AddCoinsPanel/TransactionCompleteWindow",
				"ChoosePowerupsPanel/TransactionCompleteWindow", "ShopPanel/ProcessTransactionWindow", "ShopPanel/TransactionCompleteWindow",
				"CreateAccountPromptPanel", "FreePlayPanel", "TimedPanel", "InstructionsPanel", "AchivementsPanel" }) Place(pc + t);
			GameObject row = Player.Asset(() => { GameObject r = new GameObject("ChallengeListItem"); r.AddComponent<ChallengeListItem>(); Object("PlayButton", r).AddComponent<UIActionBtn>(); return r; });

			MainMenu menu = Ensure<MainMenu>(controller);
			PopoutMenuButtons pop = Ensure<PopoutMenuButtons>(controller);
			menu.accountCreationEmailPanel = Place(pc + "NewAccountPanel/EmailPanel");
			menu.createAccountPromptPanel = Place(pc + "CreateAccountPromptPanel");
			menu.newAccountEmailButton = Ez(pc + "NewAccountPanel/EmailButton", menu, "NewAccountEmailButton");
			menu.newAccountFacebookButton = Ez(pc + "NewAccountPanel/FacebookButton", menu, "NewAccountFacebookButton");
			menu.messagePanel = Place(pc + "MessagePanel");
			menu.messagePanelHeader = Place(pc + "MessagePanel/MessageHeader");
			menu.messagePanelDesc = Place(pc + "MessagePanel/MessageDescription");
			menu.messagePanelOKButton = Ez(pc + "MessagePanel/OkButton", menu, "SubmitSuccessfulOkButton");
			menu.emailTextField = Place(pc + "NewAccountPanel/EmailPanel/EmailTextField").GetComponent<UITextField>();
			menu.passwordTextField = Place(pc + "NewAccountPanel/EmailPanel/PasswordTextField").GetComponent<UITextField>();
			menu.confirmPasswordTextField = Place(pc + "NewAccountPanel/EmailPanel/ConfirmPasswordTextField").GetComponent<UITextField>();
			Ez(pc + "NewAccountPanel/EmailPanel/SubmitButton", menu, "SubmitEmailButton");
			Ez(pc + "CreateAccountPromptPanel/CloseButton", menu, "CloseAccountPrompt");
			Ez(pc + "CreateAccountPromptPanel/NewAccountButton", pop, "PopoutNewAccountButtons");
			foreach (string b in new[] { "NewGameBtn:PopoutGameModeButtons", "ChallengesBtn:PopoutChallengeButtons", "AchievementsBtn:PopoutAchievementButtons",
				"InstructionsBtn:PopoutInstructionButtons" }) Ez(pc + "MainMenuPanel/MainMenuChoices/" + b.Split(':')[0], pop, b.Split(':')[1]);
			Ez(pc + "MainMenuPanel/MainMenuChoices/AddCoinsBtn", menu, "AddCoinsButton");
			Ez(pc + "MainMenuPanel/MainMenuChoices/ShopBtn", menu, "ShopButton");
			foreach (string b in new[] { "TimedBtn:TimedButton", "FreePlayBtn:FreeplayButton", "ArcadeBtn:ArcadeButton", "PuzzleBtn:PuzzleButton",
				"TapMode/TapSelection:ChangeTapMode", "DrawMode/DrawSelection:ChangeDrawMode" }) Ez(pc + "GameModesPanel/" + b.Split(':')[0], menu, b.Split(':')[1]);
			foreach (string b in new[] { "GameModesPanel", "NewAccountPanel", "AddCoinsPanel", "ChallengePanel", "InstructionsPanel", "AchivementsPanel", "ShopPanel" })
				Ez(pc + b + "/BackToMainMenuBtn", pop, "PopoutMainButtons");
			Ez(pc + "InvitePanel/InitialInviteButtons/BackToMainMenuBtn(PanelChanger)", pop, "PopoutMainButtons");
			Ez(pc + "ChallengePanel/AddFriendBtn", pop, "PopoutInviteButtons");
			Ez(pc + "ChoosePowerupsPanel/OkButton", menu, "ChoosePowerupsOkButton");
			Ez(pc + "ChoosePowerupsPanel/BackToGameModes", pop, "PopoutGameModeButtons");
			for (int i = 1; i <= 3; i++) Ez(pc + "AddCoinsPanel/CoinPack" + i + "Btn", menu, "BuyCoinPack" + i);
			Ensure<InitializePanelController>(controller);

			GameObject challenges = Place(pc + "ChallengePanel");
			Ensure<UIScrollList>(Place(pc + "ChallengePanel/ChallengeScrollList"));
			ChallengeHandler handler = Ensure<ChallengeHandler>(challenges);
			handler.challengeListItemPrefab = row;
			handler.emailInviteElements = Place(pc + "InvitePanel/EmailInviteElements");
			handler.initialInviteButtons = Place(pc + "InvitePanel/InitialInviteButtons");
			handler.messageWindow = Place(pc + "ChallengePanel/MessageWindow");
			Ez(pc + "InvitePanel/InitialInviteButtons/FacebookButton", handler, "InviteFriendFBBtn");
			Ez(pc + "InvitePanel/InitialInviteButtons/EmailButton", handler, "InviteFriendEmailBtn");
			InGameChallengeMenu inGame = Ensure<InGameChallengeMenu>(challenges);
			inGame.challengeList = Place(pc + "ChallengePanel/ChallengeScrollList").GetComponent<UIScrollList>();
			inGame.inGameChallengePrefab = row;

			ShopController shop = Ensure<ShopController>(Place(pc + "ShopPanel"));
			shop.messageWindow = Place(pc + "ShopPanel/MessageWindow");
			shop.messageHeader = Place(pc + "ShopPanel/MessageWindow/MessageHeader").GetComponent<SpriteText>();
			shop.messageDescription = Place(pc + "ShopPanel/MessageWindow/MessageDescription").GetComponent<SpriteText>();
			shop.buyButton = Ez(pc + "ShopPanel/MessageWindow/BuyButton", shop, "MessageWindowBuyBtn");
			Ez(pc + "ShopPanel/MessageWindow/BackButton", shop, "MessageWindowBackBtn");
			shop.processTransactionWindow = Place(pc + "ShopPanel/ProcessTransactionWindow");
			Ez(pc + "ShopPanel/ArcadeModeBtn", shop, "BuyArcadeMode");
			shop.choosePowerupsListItemPrefab = row;
			shop.choosePowerupsScrollList = Ensure<UIScrollList>(Place(pc + "ChoosePowerupsPanel/PowerupScrollList"));
			GameObject choose = Place(pc + "ChoosePowerupsPanel");
			Ensure<MenuPowerups>(choose);
			Ensure<PowerupTooltips>(choose).messagePanel = menu.messagePanel;

			foreach (string t in new[] { "MessagePanel", "CreateAccountPromptPanel", "NewAccountPanel/EmailPanel", "InvitePanel/EmailInviteElements",
				"ShopPanel/MessageWindow", "ShopPanel/ProcessTransactionWindow", "ChallengePanel/MessageWindow" }) Place(pc + t).SetActiveRecursively(false);

			// The EZ GUI sample's controller.
			Ensure<SpriteText>(Place("GUI Controller/Title"));
			Ensure<UIProgressBar>(Place("GUI Controller/ProgressBar"));
			Ensure<UIPanel>(Place("PanelManager/Panel1"));
			Ensure<s_Derp>(Place("GUI Controller"));
		}

		// An EZ GUI button: a click calls the method on the script.
		static GameObject Ez(string path, MonoBehaviour script, string method) {
			GameObject go = Place(path);
			UIButton b = Ensure<UIButton>(go);
			b.scriptWithMethodToInvoke = script;
			b.methodToInvoke = method;
			return go;
		}

		// What runs by itself: the camera sliding between the menu and the board, the menu's swirl on a tapped button, ads
		// (none, with the ad-free check), the samples (NGUI's inventory: a database of two items, a character wearing both,
		// a button equipping a random one), Twitter's listener (woken with its holder), a CFX effect that fades and removes
		// itself, and the lightning spot on the pieces.
		static void ByThemselves() {
			GameObject cam = Place("GameCamPrefab");
			CammeraMover mover = Ensure<CammeraMover>(cam);
			mover.MenuPos = -14;
			mover.GamePos = -10;
			cam.transform.position = new Vector3(0, 0, mover.MenuPos);
			SpawnMenuSwirl swirl = Ensure<SpawnMenuSwirl>(Place("SpawnMenuSwirl"));
			swirl.guiCam = Ensure<Camera>(Place("GUICam"));
			swirl.particlesToCreate = Player.Asset(() => new GameObject("MenuSwirl").AddComponent<CFX_AutoDestructShuriken>().gameObject);
			ParticleSystem swirling = swirl.particlesToCreate.GetComponent<ParticleSystem>();
			swirling.loop = false; // a swirl of one second
			swirling.duration = 1;
			Ensure<Light>(Place("Point light"));
			Ensure<MoPubController>(Place("MoPubController"));
			Ensure<PowerupSample>(Place("PowerupSample"));
			Ensure<GameMasta>(Place("GameMasta")).HighScoreText = Ensure<SpriteText>(Place("GameMasta/HighScore"));
			Ensure<SocialApiTest>(Place("SocialApiTest"));
			Ensure<SpawnGameObjectAtClickOrTouchPoint>(Place("SpawnGameObjectAtClickOrTouchPoint")).particlesToCreate = swirl.particlesToCreate;
			Ensure<InvDatabase>(Place("Inventory Example")).items.AddRange(new[] { new InvBaseItem(), new InvBaseItem() });
			InvEquipment worn = Ensure<InvEquipment>(Place("Inventory Example/Character"));
			Ensure<EquipItems>(worn.gameObject).itemIDs = new[] { 0, 1 };
			Ensure<EquipRandomItem>(Place("Inventory Example/Button (Equip Random)")).equipment = worn;
			Ensure<TwitterAndroidListener>(Place("TwitterListenerHolder/TwitterListener")).gameObject.active = false;

			GameObject cfx = Place("CFX Effect");
			Ensure<CFX_Demo_RotateCamera>(cfx).rotationCenter = cfx.transform;
			GameObject flash = Place("CFX Effect/Flash");
			Ensure<Light>(flash);
			Ensure<CFX_LightIntensityFade>(flash).autodestruct = true;
			Ensure<CFX_Demo_RandomDir>(flash);
			Ensure<CFX_Demo_RandomDirectionTranslate>(flash);
			Ensure<CFX_AutodestructWhenNoChildren>(cfx);
			Transform spot = Place("Game Board Holder/Game Board").GetComponent<RunGameBoardObjects>().gamePiecePrefabP.transform.Find("Lightning Anchor/Spot");
			Ensure<SimpleLightningBoltSpot>(spot.gameObject);
		}

		// A menu panel parked above the screen, with its show and hide tweens reporting to the receiver's visible flag.
		static GameObject MenuPanel(string path, GameObject receiver = null) {
			GameObject panel = Place(path);
			Ensure<UIButtonScaleOnEnablePanel>(receiver ?? panel);
			Slide(panel, receiver ?? panel).transform.localPosition = Parked;
			return panel;
		}

		static GameObject Slide(GameObject panel, GameObject receiver) {
			Tween(panel, 1, Vector3.zero, Parked, receiver, "PanelDisable");
			Tween(panel, 2, Parked, Vector3.zero, receiver, "PanelEnable");
			return panel;
		}

		static void Tween(GameObject go, int group, Vector3 from, Vector3 to, GameObject receiver, string call) {
			TweenPosition t = go.GetComponents<TweenPosition>().FirstOrDefault(x => x.tweenGroup == group) ?? go.AddComponent<TweenPosition>();
			t.tweenGroup = group;
			t.from = from;
			t.to = to;
			if (receiver != null) { t.eventReceiver = receiver; t.callWhenFinished = call; }
			t.enabled = false;
		}

		// A button that hides one panel (group 1) and shows another (group 2), tagged and with a collider covering its place
		// (in NGUI's pixels) for the menu's swirl.
		static GameObject Button(string path, GameObject hide, GameObject show) {
			GameObject b = Place(path);
			b.tag = "Menu Button";
			Ensure<BoxCollider>(b).size = new Vector3(200, 60, 1);
			Goes(b, 1, hide);
			if (show != null) Goes(b, 2, show);
			return b;
		}

		static void Goes(GameObject button, int group, GameObject target) {
			UIButtonTween t = button.GetComponents<UIButtonTween>().FirstOrDefault(x => x.tweenGroup == group) ?? button.AddComponent<UIButtonTween>();
			t.tweenGroup = group;
			t.tweenTarget = target;
			t.resetOnPlay = true; // a slide played again runs again, so a button tapped during a slide ends where it leads
		}

		static ButtonMessage Message(GameObject button, GameObject target, string function) {
			ButtonMessage b = button.AddComponent<ButtonMessage>();
			b.target = target;
			b.functionName = function;
			return b;
		}

		static ToolTipShow Help(string path, string key) {
			ToolTipShow help = Ensure<ToolTipShow>(Place(path));
			help.functionName = key;
			return help;
		}

		// A tooltip window: its label, its blocks, and the hide script on the window itself; the window is made last, as
		// it hides its children when it wakes (the blocks start hidden too, as the social part may have made it already).
		static H ToolTip<T, H>(string name, params string[] blocks) where T : Component, new() where H : Component, new() {
			GameObject tip = Place(name);
			Ensure<UILabel>(Place(name + "/Label"));
			foreach (string block in blocks) Place(name + "/Blocks/" + block);
			if (blocks.Length > 0) Place(name + "/Blocks").SetActiveRecursively(false);
			H hide = Ensure<H>(tip);
			Ensure<T>(tip);
			return hide;
		}
	}
}
