// The start's game board and what its code finds by name: the board with its holder, slots, walls and ray start, the
// camera's sound, music and message effects, the HUD, the in-game pause panel, the game summary and the mode buttons,
// with the game's scripts on them. Pieces and effects are blank placeholder prefabs with what the code reads: a Block
// whose looks are named by colour and shape, a BoxCollider (layer 12 on the piece, a smaller one on layer 13 for
// pieces a chain can take), a Rigidbody and the "Lightning Anchor". Objects other parts also build are shared
// (Place and Ensure, from the shop's part).
// On the 480 x 800 screen the slot in row r, column c (from the bottom left, 1 up) is at (80 c, 40 + 80 r).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Start
{
	public static partial class Scene
	{
		static void Board() {
			Restart();
			GameObject cam = GameObject.Find("GameCamPrefab");
			cam.GetComponent<Camera>().orthographicSize = 20; // the 20 x 36 board fits the 480 x 800 screen
			foreach (string name in new[] { "GUICam", "MainMenu_BG", "Point light", "GameCamPrefab/ColliderFront", MenuPath + "/Button (FaceBookLogin)" }) Place(name);
			string menu = MenuPath + "/";
			GameObject parent = Place(menu.TrimEnd('/'));
			Ensure<SoundController>(cam);
			Ensure<AudioSource>(Place("GameCamPrefab/BlockHumEffect"));
			Ensure<HumSoundEffect>(Place("GameCamPrefab/BlockHumEffect"));
			Ensure<AudioSource>(Place("GameCamPrefab/CoinRepeatSound"));
			ChangeMusic music = Ensure<ChangeMusic>(cam);
			music.mainMenuMusic = Music("MainMenuMusic");
			music.gameMusicIntro = Music("GameMusicIntro");
			music.gameMusicLoop = Music("GameMusicLoop");
			music.puzzleMusicLoop = Music("PuzzleMusicLoop");
			Ensure<CammeraMover>(cam).MenuPos = Ensure<CammeraMover>(cam).GamePos = -10;
			Ensure<ParticleSystem>(Place("GameCamPrefab/LightningEffects"));
			Ensure<SpriteText>(Place("GameCamPrefab/AccomplishmentText"));
			Ensure<DisplayAccomplishmentText>(Place("GameCamPrefab/AccomplishmentText")).textPanel = Place("GameCamPrefab/TextPanel");
			Ensure<UIPanel>(Place("GameCamPrefab/TextPanel"));
			LightGridColor grid = Ensure<LightGridColor>(Place("BackGround"));
			grid.lightGrid1 = Grid("1"); grid.lightGrid2 = Grid("2"); grid.lightGrid3 = Grid("3"); grid.lightGrid4 = Grid("4");
			grid.lightGridBlue = new Material { name = "blue" };
			grid.lightGridGreen = new Material { name = "green" };
			grid.lightGridRed = new Material { name = "red" };
			grid.lightGridPurple = new Material { name = "purple" };

			Ensure<TutorialPopup>(Place("Achievements")); // the tips the board starts

			// The board: slots are laid out by RunGameBoardFunctions around the holder, 4 x 4 each, pieces under the container.
			Place("Game Board Holder/SnappingBoxContainer");
			Place("RayStartPoint").transform.position = new Vector3(0, 0, -10);
			Wall("Top", new Vector3(0, 16.5f, 0), new Vector3(20, 1, 2));
			Wall("Bottom", new Vector3(0, -16.5f, 0), new Vector3(20, 1, 2));
			Wall("Left", new Vector3(-10.5f, 0, 0), new Vector3(1, 32, 2));
			Wall("Right", new Vector3(10.5f, 0, 0), new Vector3(1, 32, 2));
			GameObject board = Place("Game Board Holder/Game Board");
			Place("Game Board Holder/Game Board/GamePieceContainer");
			board.active = false; // the prefabs are set before RunGameBoardObjects wakes, as the inspector's are
			RunGameBoardObjects prefabs = Ensure<RunGameBoardObjects>(board);
			prefabs.snappingBoxColliderP = Player.Asset(() => Object("SnappingBox", null));
			prefabs.snappingBoxColliderP.transform.localScale = new Vector3(4, 4, 1);
			string[] looks = new string[16];
			for (int i = 0; i < 16; i++) looks[i] = new[] { "green", "red", "purple", "yellow" }[i / 4] + new[] { "Circle", "Moon", "Swirl", "Triangle" }[i % 4];
			prefabs.gamePiecePrefabP = Piece("gamePiece", true, looks);
			prefabs.deadGamePiecePrefabP = Piece("deadBlock", false, "deadBlock");
			prefabs.burntGamePiecePrefabP = Piece("burntBlock", false, "Burnt");
			prefabs.mysteryGamePiecePrefabP = Piece("mysteryBlock", false, "mystery");
			prefabs.bombGamePiecePrefab1P = Bomb("1");
			prefabs.bombGamePiecePrefab2P = Bomb("2");
			prefabs.bombGamePiecePrefab3P = Bomb("3");
			prefabs.anchorPointPrefabP = Player.Asset(() => Object("AnchorPoint", null));
			prefabs.explosionPrefabP = Player.Asset(() => Object("Explosion", null));
			prefabs.twoXExplosionPrefabP = Player.Asset(() => Object("TwoXExplosion", null));
			prefabs.bombBlockExplosionPrefabP = Player.Asset(() => Object("BombBlockExplosion", null));
			Ensure<ForceApplication>(prefabs.bombBlockExplosionPrefabP);
			prefabs.blackHolePrefabP = Player.Asset(() => Object("BlackHole", null));
			foreach (Type t in new[] { typeof(RunGameBoard), typeof(RunGameBoardFunctions), typeof(RunGameBoardUserFunctions),
				typeof(RunGameBoardPuzzle), typeof(BombBlock), typeof(SurroundedBlocks), typeof(EndOfGameBehaviours) })
				if (board.GetComponent(t) == null) board.AddComponent(t);
			Ensure<PreSpawnObjects>(board).powerUpScoreMultiplierHUDPopPrefab = Player.Asset(() => Object("ScoreMultiplierPop", null));
			board.active = true;

			// The HUD: score, multiplier, time and goal bars, pause and power-up buttons placed on its own camera.
			GameObject hud = Place("HUD");
			Ensure<Camera>(Place("HUD/HUDCamera"));
			Ensure<SpriteText>(Place("HUD/Score"));
			Ensure<SpriteText>(Place("HUD/Multiplier"));
			Ensure<SpriteText>(Place("HUD/ArcadeProgress"));
			Place("HUD/Powerups/PowerUpBlockMysteryFlyInHolder");
			HUDController hc = Ensure<HUDController>(hud);
			hc.score = Placed("HUD/Score");
			Ensure<Score>(hc.score);
			hc.pauseBtn = Placed("HUD/PauseButton");
			UIActionBtn pause = Ensure<UIActionBtn>(hc.pauseBtn);
			pause.methodToInvoke = "PauseGame";
			pause.scriptWithMethodToInvoke = hc;
			hc.timedModeBar = Ensure<UIProgressBar>(Placed("HUD/TimedModeBar"));
			hc.timedBarGlow = Place("HUD/TimedModeBar/Glow");
			hc.arcadeModeBar = Ensure<UIProgressBar>(Placed("HUD/ArcadeModeBar"));
			hc.arcadeProgress = Place("HUD/ArcadeProgress");
			hc.puzzleTime = Placed("HUD/PuzzleTime");
			Placed("HUD/PuzzleMoves");
			hc.hudBackground = Place("HUD/Background");
			for (int i = 0; i < 3; i++) Ensure<UIActionBtn>(hc.powerupBtn[i] = Placed("HUD/Powerups/PowerUpHUDController/Powerup" + (i + 1)));

			// The menu's high score, mode buttons (Arcade is a button its gate can switch off) and the game summary.
			Ensure<UILabel>(Place(menu + "Panel (Main Menu)/Label (Player Score)"));
			foreach (string name in new[] { "Timed", "Freeplay", "Arcade", "Puzzle" }) Place(menu + "Panel (Game Modes)/Button (" + name + ")");
			Ensure<UICheckbox>(Place(menu + "Panel (Game Modes)/Selection Mode/Checkbox (Draw)"));
			Ensure<UICheckbox>(Place(menu + "Panel (Game Modes)/Selection Mode/Checkbox (Tap)"));
			Ensure<BoxCollider>(Place(menu + "Panel (Game Modes)/Button (Arcade)"));
			Ensure<NGUIButton>(Place(menu + "Panel (Game Modes)/Button (Arcade)"));
			Place(menu + "Panel (ChallengeCoOp)");
			string sum = menu + "Panel (Game Summary)/";
			GameObject summary = Place(sum.TrimEnd('/'));
			Ensure<UIButtonScaleOnEnablePanel>(summary);
			Ensure<TweenPosition>(summary).tweenGroup = 2;
			Place(sum + "FacebookPopupPosition");
			foreach (string name in new[] { "Bomb Block", "Coin Block", "Dead Block", "Mystery Block", "Encircle Block" })
				Ensure<UILabel>(Place(sum + "Button (" + name + ")/Label"));
			Ensure<TweenPosition>(Place(sum + "Button (Dead Block)"));
			foreach (string name in new[] { "Chains10Label", "Chains10", "Chains20Label", "Chains20", "Chains30Label", "Chains30", "PuzzleWin", "Time", "Mode", "Powerups", "Score" })
				Ensure<UILabel>(Place(sum + "Label (" + name + ")"));
			foreach (string name in new[] { "Sprite (GlowingLine_GameSummary)", "Button (Retry)", "Button (PuzzleNext)", "Button (Main)" }) Place(sum + name);
			Goes(Place(sum + "Button (Next)"), 2, null);
			foreach (UITweener tween in summary.GetComponentsInChildren<UITweener>()) tween.enabled = false;
			GameSummaryLoad summaryLoad = Ensure<GameSummaryLoad>(parent);
			summaryLoad.tweenTarget = summary;
			summaryLoad.tweenGroup = 2;
			summaryLoad.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
			summaryLoad.soundOnButton = Place(menu + "Panel (Main Menu)/Button (Sound On)");
			summaryLoad.soundOffButton = Place(menu + "Panel (Main Menu)/Button (Sound Off)");
			Ensure<ButtonEvents>(parent);

			// The in-game pause panel and its tactics help.
			string inGame = "nGUIInGame/Camera/Anchor/InGamePanel (Parent)/";
			foreach (string name in new[] { "Button (Sound On)", "Button (Sound Off)", "Button (Retry)" }) Place(inGame + "Panel (Pause)/" + name);
			Ensure<UILabel>(Place(inGame + "Panel (Pause)/Label (Coins)"));
			Ensure<UICheckbox>(Place(inGame + "Panel (Pause)/Selection Mode Pause Menu/Checkbox (Draw Pause Menu)"));
			Ensure<UICheckbox>(Place(inGame + "Panel (Pause)/Selection Mode Pause Menu/Checkbox (Tap Pause Menu)"));
			Place(inGame + "Panel (Tactics In Game)/Panel (Content)/Button (Resume from Tactics)");
			Place(inGame + "Panel (Tactics In Game)/Panel (Content)/Button (Back)");
			Place(inGame + "Panel (Splash InGame)");
			hc.pauseTutorialButton = Place(inGame + "Panel (Pause)/Button (Tactics)");
			Ensure<UIButtonTween>(hc.pauseTutorialButton).tweenTarget = Place(inGame + "Panel (Tactics In Game)");

			GameObject state = Place("Game State Object");
			Ensure<PurchaseItems>(state);
			Ensure<GameState>(state);
		}

		static readonly Dictionary<FieldInfo, object> firstRun = new Dictionary<FieldInfo, object>();

		/// <summary>A new scene is a new run of the game: the board's statics go back to their values at the first build.</summary>
		static void Restart() {
			bool first = firstRun.Count == 0;
			foreach (Type t in new[] { typeof(RunGameBoardObjects), typeof(GameState), typeof(HUDController), typeof(DisplayAccomplishmentText) }) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsLiteral || f.IsInitOnly) continue;
					if (first) firstRun[f] = Copy(f.GetValue(null));
					else f.SetValue(null, Copy(firstRun[f]));
				}
			}
		}

		static object Copy(object v) {
			return v is Array ? ((Array)v).Clone() : v is ICollection ? Activator.CreateInstance(v.GetType(), v) : v;
		}

		/// <summary>A HUD control, placed on the screen by EZ GUI.</summary>
		static GameObject Placed(string path) {
			GameObject go = Place(path);
			Ensure<EZScreenPlacement>(go);
			return go;
		}

		// A music source, set before it wakes as the inspector's is: only the menu's music plays on awake.
		static AudioSource Music(string name) {
			GameObject go = Place("GameCamPrefab/" + name);
			go.active = false;
			AudioSource source = Ensure<AudioSource>(go);
			source.clip = new AudioClip { name = name, length = 60 };
			source.playOnAwake = name == "MainMenuMusic";
			go.active = true;
			return source;
		}

		static GameObject Grid(string n) {
			GameObject go = Place("BackGround/LightGrid" + n);
			Ensure<Animation>(go);
			Ensure<MeshRenderer>(go);
			return go;
		}

		static void Wall(string side, Vector3 position, Vector3 scale) {
			GameObject go = Place("BoundriesGameBoard/Boundary " + side);
			go.transform.position = position;
			go.transform.localScale = scale;
		}

		/// <summary>A piece prefab: its looks (Block picks one), collider, body and, for pieces a chain can take, the anchor of the bolt.</summary>
		static GameObject Piece(string name, bool chained, params string[] looks) {
			return Player.Asset(() => {
				GameObject piece = Object(name, null);
				piece.tag = "Game Piece";
				piece.AddComponent<BoxCollider>().size = new Vector3(4, 4, 2);
				piece.AddComponent<Rigidbody>().isKinematic = true;
				piece.AddComponent<ForceApplication>();
				Block block = piece.AddComponent<Block>();
				block.BlockPrefabs = new Transform[looks.Length];
				for (int i = 0; i < looks.Length; i++) block.BlockPrefabs[i] = Object(looks[i], null).transform;
				if (chained) {
					piece.layer = 12;
					GameObject small = Object("SmallCollider", piece);
					small.layer = 13;
					small.AddComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 2);
					GameObject anchor = Object("Lightning Anchor", piece);
					anchor.transform.localPosition = new Vector3(0, 0, -1);
					Object("Line1", anchor).AddComponent<LineRenderer>().gameObject.AddComponent<SimpleLightningBoltSin>();
					Object("Line2", anchor).AddComponent<LineRenderer>().gameObject.AddComponent<SimpleLightningBolt>();
					Object("Spot", anchor).AddComponent<MeshRenderer>();
					anchor.AddComponent<SimpleLightningBoltMaster>();
				}
				return piece;
			});
		}

		static GameObject Bomb(string stage) {
			GameObject bomb = Piece("bombBlock" + stage, false, "bomb" + stage);
			bomb.AddComponent<BombTimer>();
			return bomb;
		}
	}
}
