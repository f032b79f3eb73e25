/*
 * Registers a builder for every scene name with the engine host; loading a scene builds its
 * GameObjects and components by hand and fills the fields their scripts read. Small helpers make
 * the common widget shapes. The Logo builder also creates the root object carrying the player,
 * dialogs, bundle downloads and achievement banner. Play and Tutorial share one round builder for
 * the game, board, word handling and score. Many links are EventDelegates that name a method by
 * string, so those names must keep matching the target's methods.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Builds each scene's objects as the engine would load the scene file: the components stand
/// where their callers put them, with the fields their code reads set as the inspector would.
/// Art is blank; clips and sounds are empty records.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The word list file's text, read on the first Play or Tutorial build and reused by later
	/// builds. Each build still wraps it in a new TextAsset for its WordProcessor.
	/// </summary>
	static string words;

	/// <summary>
	/// These are the names Application.LoadLevel is given elsewhere, such as Title from the gold
	/// friend list. Collections gets nothing but the camera.
	/// </summary>
	public static void Register()
	{
		EngineHost.RegisterScene("Logo", Logo);
		EngineHost.RegisterScene("Title", Title);
		EngineHost.RegisterScene("Play", Play);
		EngineHost.RegisterScene("Tutorial", Tutorial);
		EngineHost.RegisterScene("Multiplayer", Multiplayer);
		EngineHost.RegisterScene("Highscores", Highscores);
		EngineHost.RegisterScene("GoldFriendList", GoldFriendList);
		EngineHost.RegisterScene("Collections", () => UICamera());
	}

	#region Building blocks
	/// <summary>
	/// Sets the parent before the active flag; a null parent leaves the object at the scene root.
	/// </summary>
	static GameObject Obj(string name, GameObject parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		go.SetActive(active);
		return go;
	}

	static T Add<T>(string name, GameObject parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Add<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>
	/// The method is named by string, so it must match a method on the target; renaming one side
	/// alone breaks the button without a build error.
	/// </summary>
	static EventDelegate Call(MonoBehaviour target, string method) { return new EventDelegate(target, method); }

	/// <summary>A touchable widget: sprite and collider.</summary>
	static GameObject Touchable(string name, GameObject parent, bool active = true)
	{
		// The BoxCollider is what makes the widget hittable by ray casts, the way CubeSelector
		// finds cubes.
		GameObject go = Obj(name, parent, active);
		go.AddComponent<UISprite>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>A menu button: it bounces on a touch and runs its delegates when the bounce ends.</summary>
	static GameObject Button(string name, GameObject parent, params EventDelegate[] onClick)
	{
		GameObject go = Touchable(name, parent);
		go.AddComponent<UIButton>().onClick.AddRange(onClick);
		// The scale tween is added disabled so it does not run at load.
		go.AddComponent<TweenScale>().enabled = false;
		go.AddComponent<ButtonClick>();
		return go;
	}

	/// <summary>A button that runs its delegates at once.</summary>
	static UIButton PlainButton(string name, GameObject parent, params EventDelegate[] onClick)
	{
		UIButton button = Touchable(name, parent).AddComponent<UIButton>();
		button.onClick.AddRange(onClick);
		return button;
	}

	static ButtonUI DialogButton(string name, GameObject parent)
	{
		ButtonUI button = Touchable(name, parent).AddComponent<ButtonUI>();
		button.label = Label("Label", button.gameObject);
		return button;
	}

	static ParticleSystem Particles(string name, GameObject parent, bool active = true)
	{
		GameObject go = Obj(name, parent, active);
		go.AddComponent<Renderer>();
		return go.AddComponent<ParticleSystem>();
	}

	static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		// Tweens start disabled so nothing moves until code plays them; callers set from, to and
		// curves afterwards.
		tween.enabled = false;
		return tween;
	}

	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static AnimationClip Animation(string name) { return new AnimationClip { name = name }; }

	/// <summary>The UI root with the main camera, which every scene has.</summary>
	static GameObject UICamera()
	{
		// Tagged MainCamera so Camera.main returns it, which CubeSelector uses to turn a touch
		// into a ray.
		GameObject camera = Obj("Camera", Obj("UI Root", null));
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		return camera;
	}

	static UILabel Back(string name, GameObject parent, MonoBehaviour target, string method)
	{
		return Label("Label", Button(name, parent, Call(target, method)), "Back");
	}
	#endregion

	#region Logo
	/// <summary>The logo, and the app-wide objects, kept across loads.</summary>
	static void Logo()
	{
		UICamera();
		Obj("Logo", null).AddComponent<Logo>();

		// One root object carries the app-wide components. WordLab and BackButton call
		// DontDestroyOnLoad on it in Awake, so it and its children, the dialogs and the bundle
		// manager, outlive the Logo scene.
		GameObject app = Obj("WordLab", null);
		app.AddComponent<WordLab>();
		app.AddComponent<Player>();
		app.AddComponent<FacebookDB>().fbAppId = "417390811701234";
		app.AddComponent<UnibillManager>();
		app.AddComponent<EtceteraDB>();
		app.AddComponent<InitializeData>();
		app.AddComponent<TimedGameAction>();
		app.AddComponent<BackButton>();

		// The three dialog panels sit under PersistentUI and are wired into it before they are
		// hidden, since each Show method reactivates its own panel.
		PersistentUI dialogs = Add<PersistentUI>("PersistentUI", app);
		ConfirmUI confirm = Add<ConfirmUI>("ConfirmUI", dialogs.gameObject);
		confirm.titleLabel = Label("Title", confirm.gameObject);
		confirm.descriptionLabel = Label("Description", confirm.gameObject);
		confirm.confirmButton = DialogButton("ConfirmButton", confirm.gameObject);
		confirm.cancelButton = DialogButton("CancelButton", confirm.gameObject);
		confirm.lowerImage = Add<UISprite>("LowerImage", confirm.gameObject);
		NoticeUI notice = Add<NoticeUI>("NoticeUI", dialogs.gameObject);
		notice.titleLabel = Label("Title", notice.gameObject);
		notice.descriptionLabel = Label("Description", notice.gameObject);
		notice.confirmButton = DialogButton("NoticeButton", notice.gameObject);
		EmphasizedConfirmUI emphasized = Add<EmphasizedConfirmUI>("EmphasizedConfirmUI", dialogs.gameObject);
		emphasized.titleLabel = Label("Title", emphasized.gameObject);
		emphasized.descriptionLabel = Label("Description", emphasized.gameObject);
		emphasized.confirmButton = DialogButton("EmphasizedConfirmButton", emphasized.gameObject);
		emphasized.cancelButton = DialogButton("EmphasizedCancelButton", emphasized.gameObject);
		emphasized.lowerImage = Add<UISprite>("LowerImage", emphasized.gameObject);
		dialogs.confirmUI = confirm;
		dialogs.noticeUI = notice;
		dialogs.emphasizedConfirmUI = emphasized;
		confirm.gameObject.SetActive(false);
		notice.gameObject.SetActive(false);
		emphasized.gameObject.SetActive(false);

		BBundleManager bundles = Add<BBundleManager>("Bundles", app);
		// The location is a file URL ending in a slash, so BBundleManager can append each escaped
		// file name straight onto it.
		bundles.Locations = new[] { new BBundlePlatformItem { Platform = RuntimePlatform.Android, LocationUrl = Program.BundleLocation } };
		// Each extension picks the asset kind. The two .json files become TextAssets named
		// VersusData and Store, the .atlas an atlas object named Fantasy Atlas, and the .png a
		// texture named Background.
		bundles.AssetFiles = new[] { "VersusData.json", "Store.json", "Fantasy Atlas.atlas", "Background.png" };
		// The downloading screen lives under the bundle manager, so it shares the app-wide
		// lifetime.
		DownloadingScreenUI downloading = Add<DownloadingScreenUI>("DownloadingScreen", bundles.gameObject);
		downloading.DownloadingObjectLabel = Label("Asset", downloading.gameObject);
		downloading.DownloadPercentLabel = Label("Percent", downloading.gameObject);
		downloading.DownloadSlider = Add<UISlider>("Slider", downloading.gameObject);
		UISliderColors colors = downloading.DownloadSlider.gameObject.AddComponent<UISliderColors>();
		colors.sprite = downloading.DownloadSlider.gameObject.AddComponent<UISprite>();
		Label("Babble", downloading.gameObject).gameObject.AddComponent<DownloadingBabble>().babble =
			new[] { "Mixing the letters...", "Heating the beakers...", "Polishing the cubes..." };
		Add<UISprite>("Spinner", downloading.gameObject).gameObject.AddComponent<Spinner_Animator>();

		GameObject banner = Obj("AchievementBanner", app);
		banner.AddComponent<Animation>();
		AchievementObject achievement = banner.AddComponent<AchievementObject>();
		achievement.AchievementText = Label("Text", banner);
		achievement.CoinsText = Label("Coins", banner);
		achievement.CoinIcon = Add<UISprite>("CoinIcon", banner);
		achievement.TextPositionSide = new Rect(60, 0, 420, 80);
		achievement.TextPositionFull = new Rect(0, 0, 540, 80);
		achievement.AchievementShowClip = Animation("AchievementShow");
		achievement.AchievementHideClip = Animation("AchievementHide");
	}
	#endregion

	#region Title
	static void Title()
	{
		GameObject camera = UICamera();
		GameObject menuObject = Obj("Menu", camera);
		// The Menu object is what slides between panels. Its tween is disabled until played, and
		// finishing it calls MenuTransitionFinished on the controller.
		TweenPosition slide = Tween<TweenPosition>(menuObject, 1f);
		MainMenuController menu = menuObject.AddComponent<MainMenuController>();
		slide.onFinished.Add(Call(menu, "MenuTransitionFinished"));
		menuObject.AddComponent<SwipeCamera>();
		menu.MainPosition = Obj("MainPosition", camera).transform;
		menu.StorePosition = Obj("StorePosition", camera).transform;
		// Panels mirror their positions: Store is placed at x 640 and StorePosition at -640, so if
		// Menu takes StorePosition's place the Store panel lands at x 0. Options does the same
		// with -640 and 640.
		menu.StorePosition.localPosition = new Vector3(-640, 0, 0);
		menu.OptionsPosition = Obj("OptionsPosition", camera).transform;
		menu.OptionsPosition.localPosition = new Vector3(640, 0, 0);

		GameObject main = Obj("Main", menuObject);
		// Each main-menu button names its MainMenuController method by string, and its label is
		// added as a child of the returned button.
		menu.FacebookLoginMainButton = Button("FacebookLoginButton", main, Call(menu, "FacebookLogin"));
		Label("Label", menu.FacebookLoginMainButton, "Log in with Facebook");
		menu.FacebookToggledObjects = new[] { Label("LoginHint", main, "Log in to play with your friends").gameObject };
		Label("Label", Button("OptionsButton", main, Call(menu, "GoToOptions")), "Options");
		Label("Label", Button("StoreButton", main, Call(menu, "GoToStore")), "Store");
		Label("Label", Button("TutorialButton", main, Call(menu, "TutorialButton")), "Tutorial");
		Label("Label", Button("HighscoresButton", main, Call(menu, "HighscoresButton")), "High Scores");
		Label("Label", Button("CollectionsButton", main, Call(menu, "CollectionsButton")), "Collections");
		GameObject versus = Button("VersusButton", main, Call(menu, "VersusButton"));
		Label("Label", versus, "Versus");
		GameObject goldFriendsButton = Button("GoldFriendsButton", main, Call(menu, "ShowGoldFriends"));
		Label("Label", goldFriendsButton, "Gold Friends");
		GameObject invite = Button("InviteFriendsButton", main);
		// The click delegate is added after the button is made because its target component is
		// created on that same button.
		invite.GetComponent<UIButton>().onClick.Add(Call(invite.AddComponent<InviteFriendsButton>(), "OnInviteFriendsButton"));
		Label("Label", invite, "Invite Friends");
		menu.FacebookButtons = new[] { versus.GetComponent<UIButton>(), goldFriendsButton.GetComponent<UIButton>(), invite.GetComponent<UIButton>() };

		GameObject playButtons = Obj("PlayButtons", main);
		playButtons.AddComponent<Animation>();
		PlayButtonAnimation playAnimation = playButtons.AddComponent<PlayButtonAnimation>();
		// The Play button runs two delegates in the order given: PlayGame on the menu, then
		// ToggleAnimation on the play buttons' animation.
		Label("Label", Button("PlayButton", playButtons, Call(menu, "PlayGame"), Call(playAnimation, "ToggleAnimation")), "Play");
		foreach (Game.RoundType type in new[] { Game.RoundType.Basic, Game.RoundType.Master })
		{
			// Mode buttons are named from the enum, BasicButton and MasterButton, and get no
			// UIButton; their GoToPlay component holds the round type and the menu.
			GameObject modeButton = Touchable(type + "Button", playButtons);
			GoToPlay goToPlay = modeButton.AddComponent<GoToPlay>();
			goToPlay.roundType = type;
			goToPlay.cameraController = menu;
			Label("Label", modeButton, type.ToString());
		}

		UILabel coins = Label("Coins", main);
		coins.gameObject.AddComponent<UpdatePlayerCoinsDisplay>().label = coins;
		UpdatePlayerAvatar avatar = Add<UpdatePlayerAvatar>("Avatar", main);
		avatar.image = avatar.gameObject.AddComponent<UITexture>();
		RankUpdateText rank = Add<RankUpdateText>("RankUpdater", main);
		// The rank display starts inactive, and so does the VersusBadge holding the versus count.
		rank.rankingUI = Obj("Rank", main, false);
		rank.rankingLabel = Label("RankValue", rank.rankingUI);
		UpdateVersusCount versusCount = Add<UpdateVersusCount>("VersusCounter", versus);
		versusCount.label = Label("VersusCount", Obj("VersusBadge", versus, false));
		Label("DailyWord", main).gameObject.AddComponent<SetDailyWord>();
		Label("Version", main).gameObject.AddComponent<VersionModifier>();

		GameObject goldFriends = Obj("GoldFriends", main, false);
		GoldFriendManager goldFriendManager = goldFriends.AddComponent<GoldFriendManager>();
		// The array is sized to the three slots the loop fills.
		goldFriendManager.GoldFriends = new GoldFriendContainerItem[3];
		for (int i = 0; i < 3; i++)
		{
			// Slots are named GoldFriendSlot1 to GoldFriendSlot3, and each starts with the prompt
			// text.
			GameObject slot = Touchable("GoldFriendSlot" + (i + 1), goldFriends);
			GoldFriendContainerItem item = slot.AddComponent<GoldFriendContainerItem>();
			slot.AddComponent<UIButton>().onClick.Add(Call(item, "AddGoldFriend"));
			item.PlayerName = Label("Name", slot, "Add a gold friend");
			item.PlayerPercent = Label("Percent", slot);
			item.PlayerIcon = Add<UITexture>("Icon", slot);
			goldFriendManager.GoldFriends[i] = item;
		}
		menu.GoldFriends = goldFriends;

		GameObject options = Obj("Options", menuObject);
		options.transform.localPosition = new Vector3(-640, 0, 0);
		Back("OptionsBackButton", options, menu, "BackToMainFromOptions");
		Label("Label", Button("CreditsButton", options, Call(menu, "CreditsButton")), "Credits");
		menu.CreditsMenu = Obj("Credits", options, false);
		Label("Text", menu.CreditsMenu, "Made by the word lab team");
		GameObject rate = Button("RateUsButton", options);
		rate.GetComponent<UIButton>().onClick.Add(Call(rate.AddComponent<RateUsButton>(), "RateButtonClick"));
		Label("Label", rate, "Rate Us");
		GameObject like = Button("LikeUsButton", options);
		LikeUsButton likeUs = like.AddComponent<LikeUsButton>();
		likeUs.GoogleUrl = "https://www.facebook.com/" + Player.FANPAGE_ID;
		like.GetComponent<UIButton>().onClick.Add(Call(likeUs, "LikeButtonClick"));
		like.AddComponent<LikeUsText>().label = Label("Label", like, "Like Us");

		GameObject store = Obj("Store", menuObject);
		store.transform.localPosition = new Vector3(640, 0, 0);
		Back("StoreBackButton", store, menu, "BackToMainFromStore");
		// Pack i+1 gets the sku wordlab_coinpack_0 followed by its number, and a price key from
		// tiers. The first pack is wordlab_coinpack_01 with key tierOneCoins, the seventh
		// wordlab_coinpack_07 with tierSevenCoins.
		string[] tiers = { "One", "Two", "Three", "Four", "Five", "Six", "Seven" };
		for (int i = 0; i < tiers.Length; i++)
		{
			GameObject pack = Touchable("CoinPack" + (i + 1), store);
			PurchaseButton purchase = pack.AddComponent<PurchaseButton>();
			purchase.sku = "wordlab_coinpack_0" + (i + 1);
			pack.AddComponent<UIButton>().onClick.Add(Call(purchase, "Purchase"));
			ConfigToLabel price = Label("Coins", pack).gameObject.AddComponent<ConfigToLabel>();
			price.keyName = "tier" + tiers[i] + "Coins";
			price.format = "{0}";
			price.suffix = "Coins";
		}

		GameObject bubbles = Obj("Bubbles", camera);
		menu.Bubbles = bubbles;
		BackgroundController background = bubbles.AddComponent<BackgroundController>();
		// Four bubble systems, Bubble0 to Bubble3, on the Background sorting layer are collected
		// into the BackgroundController's list.
		for (int i = 0; i < 4; i++)
		{
			ParticleSystem bubble = Particles("Bubble" + i, bubbles);
			bubble.gameObject.AddComponent<RandomParticleColor>();
			bubble.gameObject.AddComponent<ParticleSortingLayer>().layerName = "Background";
			background.bubbles.Add(bubble);
		}
		GameObject shafts = Particles("LightShafts", bubbles).gameObject;
		shafts.AddComponent<RenderSortingLayer>().sortLayerName = "Background";
		shafts.AddComponent<SetRenderLayer>().sortLayerName = "Background";
		shafts.AddComponent<SetRenderQueue>().queues = new[] { 3000 };
		shafts.AddComponent<Rotation>().direction = Rotation.Direction.Forward;
		Obj("Beaker", bubbles).AddComponent<RandomRotation>();
		GameObject liquid = Obj("Liquid", bubbles);
		liquid.AddComponent<Renderer>();
		liquid.AddComponent<UV_Scroll>();
		liquid.AddComponent<AnimatedTextureExtendedUV>();
		BMSpriteFlipbook flipbook = Obj("Flipbook", bubbles).AddComponent<BMSpriteFlipbook>();
		flipbook.gameObject.AddComponent<Renderer>();
		// A blank 256 by 256 texture with 64 by 64 frames, which fits four frames across and four
		// down.
		flipbook.sprite = new Texture2D(256, 256);
		flipbook.frameWidth = 64;
		flipbook.frameHeight = 64;

		// TextAssetName and AssetName match the Bundles keys made from VersusData.json and
		// Background.png in the Logo scene.
		Add<BBundleTextAssetLoader>("VersusDataLoader", camera).TextAssetName = "VersusData";
		GameObject atlas = Obj("Atlas", camera);
		atlas.AddComponent<UIAtlas>();
		atlas.AddComponent<BBundleAtlasReferenceLoader>();
		GameObject backdrop = Obj("Backdrop", camera);
		backdrop.AddComponent<Renderer>();
		backdrop.AddComponent<TexturedObject>().AssetName = "Background";
	}
	#endregion

	#region Play and Tutorial
	/// <summary>The round's parts that Play and Tutorial share: game, board, selection, words, score.</summary>
	static Game Round(GameObject camera, out GameGrid grid, out WordProcessor wordProcessor, out GameObject submit)
	{
		// Game sits at the scene root, while the board, word label, submit button and score label
		// hang under the camera.
		Game game = Add<Game>("Game", null);

		grid = Add<GameGrid>("GameGrid", camera);
		// The board sits 100 up and 100 toward the camera. With SIZE 5 and spacing 100, GameGrid
		// places cubes at (i % 5 - 2) * 100, so they span -200 to 200 on both axes around that
		// point.
		grid.transform.localPosition = new Vector3(0, 100, -100);
		GameObject cube = Obj("Cube", null);
		// The 90-unit collider leaves a 10-unit gap at GameGrid's default 100-unit spacing, so a
		// ray between two cubes hits neither.
		cube.AddComponent<BoxCollider>().size = new Vector3(90, 90, 90);
		cube.AddComponent<Cube>().letterLabel = Label("Letter", cube);
		// GameGrid clones this template once per empty board slot through NGUITools.AddChild.
		grid.cubePrefab = EngineHost.Prefab(cube);
		GameObject cubeCamera = Obj("CubeCamera", grid.gameObject);
		cubeCamera.AddComponent<Camera>();
		cubeCamera.AddComponent<CubeCameraController>();

		Add<CubeSelector>("CubeSelector", null);
		wordProcessor = Add<WordProcessor>("WordProcessor", null);
		if (words == null) words = File.ReadAllText(Program.WordList);
		wordProcessor.dictionary = new TextAsset(words);
		wordProcessor.wordLabel = Label("WordLabel", camera);
		// Round leaves the submit button without a UIButton: Play adds one that calls SubmitWord,
		// while Tutorial adds none and gives it tweens instead.
		submit = Touchable("SubmitButton", camera);
		Label("Label", submit, "Submit");

		ScoreManager score = Add<ScoreManager>("ScoreManager", null);
		score.letterCountScores = new[] { 0, 0, 0, 5, 10, 20, 35, 50 };
		score.scoreLabel = Label("ScoreLabel", camera);
		return game;
	}

	static void Play()
	{
		GameObject camera = UICamera();
		GameUIManager ui = Add<GameUIManager>("GameUIManager", null);
		GameGrid grid;
		WordProcessor wordProcessor;
		GameObject submit;
		Game game = Round(camera, out grid, out wordProcessor, out submit);
		submit.AddComponent<UIButton>().onClick.Add(Call(wordProcessor, "SubmitWord"));

		GameObject picker = Obj("PrizePicker", null);
		PrizePicker prizePicker = picker.AddComponent<PrizePicker>();
		PopParticles pop = picker.AddComponent<PopParticles>();
		// Three prize boxes at x -200, 0 and 200, 300 below centre. Each pass overwrites
		// PopParticles' two animations, so after the loop they refer to the third box's Burst and
		// Sparks.
		for (int i = 0; i < 3; i++)
		{
			GameObject prizeBox = Touchable("PrizeBox" + (i + 1), picker);
			prizeBox.GetComponent<BoxCollider>().size = new Vector3(150, 150, 150);
			prizeBox.transform.localPosition = new Vector3(-200 + 200 * i, -300, -100);
			ParticleSystem burst = Particles("Burst", prizeBox);
			ParticleSystem sparks = Particles("Sparks", burst.gameObject);
			// Writes into the boxes array PrizePicker already holds, which must have room for
			// three.
			prizePicker.boxes[i] = prizeBox.transform;
			pop.animation1 = burst;
			pop.animation2 = sparks;
		}
		// The whole picker, boxes included, becomes the template Game keeps as prizePick.
		game.prizePick = EngineHost.Prefab(picker);
		game.spinner = Add<UISprite>("Spinner", camera).gameObject;
		game.spinner.AddComponent<Spinner_Animator>();
		game.spinner.SetActive(false);

		GameUI gameUI = Add<GameUI>("GameUI", camera);
		gameUI.timeBar = Add<UISlider>("TimeBar", gameUI.gameObject);
		gameUI.timeCounter = Label("TimeCounter", gameUI.gameObject);
		ui.gameUI = gameUI;

		PowerUPUI powerups = Add<PowerUPUI>("PowerupUI", camera);
		powerups.PowerupGrid = Add<UIGrid>("PowerupGrid", powerups.gameObject);
		powerups.PowerupGrid.gameObject.AddComponent<UIDragDropContainerPowerUp>();
		powerups.UnusedPowerupGrid = Add<UIGrid>("UnusedPowerupGrid", powerups.gameObject);
		// The chained assignment gives GameUIManager and PowerUPUI the same confirm button object,
		// which calls Confirmed at once, without a bounce.
		ui.ConfirmButton = powerups.confirmButton = PlainButton("ConfirmPowerups", powerups.gameObject, Call(powerups, "Confirmed")).gameObject;
		Label("Label", powerups.confirmButton, "Confirm");
		// Likewise, the daily word label object is shared by GameUIManager and PowerUPUI.
		ui.dailyWord = powerups.dailyWordLabel = Label("DailyWord", powerups.gameObject).gameObject;
		powerups.dailyWordLabel.AddComponent<SetDailyWord>();
		ui.powerupUI = powerups;

		PowerupManager manager = Add<PowerupManager>("PowerupManager", null);
		manager.uiCamera = camera.GetComponent<Camera>();
		GameObject powerupGrid = powerups.PowerupGrid.gameObject;
		// Powerup tiles are built inside the powerup grid, while their effect particles sit under
		// the camera and start inactive.
		Bomb bomb = Power<Bomb>("Bomb", powerupGrid);
		bomb.explosionParticles = Particles("Explosion", camera, false).gameObject;
		EnergizePower energize = Power<EnergizePower>("Energize", powerupGrid);
		energize.energizeParticles = Particles("EnergizeParticles", camera, false).gameObject;
		MultiplierX5Power multiplier = Power<MultiplierX5Power>("MultiplierX5", powerupGrid);
		multiplier.explosionParticles = Particles("MultiplierParticles", camera, false).gameObject;
		// PowerupManager gets all six powerups in this order.
		manager.powerups = new Powerup[] { bomb, energize, multiplier, Power<ShufflePower>("Shuffle", powerupGrid), Power<TimeWarpPower>("TimeWarp", powerupGrid), Power<VowelsPower>("Vowels", powerupGrid) };

		PrizeUI prize = Add<PrizeUI>("PrizeUI", camera);
		prize.PrizeLabel = Label("PrizeLabel", prize.gameObject);
		ui.prizeUI = prize;

		// Results builds both the results panel and the victory panel; the manager keeps the
		// results one.
		ui.resultsUI = Results(camera);

		CountdownObject countdown = Add<CountdownObject>("Countdown", camera);
		countdown.CountdownLabel = Label("CountdownLabel", countdown.gameObject);
		countdown.CountdownLabel.gameObject.AddComponent<Animation>();
		countdown.CountdownClip = Animation("CountdownPop");
		countdown.GoClip = Animation("GoPop");
		// The countdown is hidden once its fields are set.
		countdown.gameObject.SetActive(false);
		ui.Countdown = countdown;

		GameObject audio = Obj("GameAudio", null);
		audio.AddComponent<AudioSource>();
		GameAudioManager sounds = audio.AddComponent<GameAudioManager>();
		sounds.selectCube = Clip("select");
		sounds.successfulWord = Clip("success");
		sounds.failedWord = Clip("failed");
		sounds.pickedPrize = Clip("prize");
		sounds.scoreAddingUp = Clip("tally");
		sounds.timerCountdown = Clip("tick");
		sounds.buttonClickSound = Clip("pop");

		GameObject background = Obj("Background", camera);
		background.AddComponent<BackgroundColorChange>();
		Add<UITexture>("BG", background);
		Obj("LightShafts_01", background).AddComponent<Renderer>();
	}

	/// <summary>
	/// Every powerup tile is a hittable widget whose UIButton calls TapButton on the powerup and
	/// whose Cost label the powerup holds.
	/// </summary>
	static T Power<T>(string name, GameObject parent) where T : Powerup
	{
		GameObject go = Touchable(name, parent);
		T power = go.AddComponent<T>();
		go.AddComponent<UIButton>().onClick.Add(Call(power, "TapButton"));
		power.costLabel = Label("Cost", go);
		return power;
	}

	static ResultsUI Results(GameObject camera)
	{
		ResultsUI results = Add<ResultsUI>("ResultsUI", camera);
		GameObject r = results.gameObject;
		// Each results section is a container holding its value label, slider or grid; Rank and
		// Exp start inactive while the others start active.
		results.WordsContainer = Obj("Words", r);
		results.Grid = Add<UIGrid>("Grid", results.WordsContainer);
		results.PlayerWordsContainer = Obj("PlayerWords", r);
		results.PlayerGrid = Add<UIGrid>("Grid", results.PlayerWordsContainer);
		results.OpponentsWordsContainer = Obj("OpponentWords", r);
		results.OpponentGrid = Add<UIGrid>("Grid", results.OpponentsWordsContainer);
		results.Score = Obj("Score", r);
		results.ScoreLabel = Label("Value", results.Score);
		results.CoinsEarned = Obj("CoinsEarned", r);
		results.CoinsEarnedValueLabel = Label("Value", results.CoinsEarned);
		results.PowerUpCostsLabel = Label("PowerUpCosts", r);
		results.Rank = Obj("Rank", r, false);
		results.RankLabel = Label("Value", results.Rank);
		results.Exp = Obj("Exp", r, false);
		results.ExpSlider = Add<UISlider>("Slider", results.Exp);
		results.playerScoreEarned = Obj("PlayerScore", r);
		results.PlayerScoreLabel = Label("Value", results.playerScoreEarned);
		results.PlayerScoreSlider = Add<UISlider>("Slider", results.playerScoreEarned);
		results.opponentScoreEarned = Obj("OpponentScore", r);
		results.OpponentScoreLabel = Label("Value", results.opponentScoreEarned);
		results.OpponentScoreSlider = Add<UISlider>("Slider", results.opponentScoreEarned);
		// Replay's label is left blank and kept as ReplayButtonLabel for ResultsUI, while Main
		// Menu's text is fixed here.
		results.ReplayButton = Button("ReplayButton", r, Call(results, "HitReplayButton")).GetComponent<UIButton>();
		results.ReplayButtonLabel = Label("Label", results.ReplayButton.gameObject);
		results.MainMenuButton = Button("MainMenuButton", r, Call(results, "HitMainMenuButton")).GetComponent<UIButton>();
		Label("Label", results.MainMenuButton.gameObject, "Main Menu");
		WordsUsedObject word = Obj("Word", null).AddComponent<WordsUsedObject>();
		word.gameObject.AddComponent<UILabel>();
		// One word template serves both the single-player and the versus word lists.
		results.WordsUsedPrefab = results.WordsUsedPrefabMultiplayer = EngineHost.Prefab(word.gameObject).transform;

		VictoryUI victory = Add<VictoryUI>("VictoryUI", camera);
		victory.TitleLabel = Label("Title", victory.gameObject);
		victory.ScoreLabel = Label("Score", victory.gameObject);
		victory.CloseButton = DialogButton("VictoryCloseButton", victory.gameObject);
		victory.ShareButton = DialogButton("VictoryShareButton", victory.gameObject);
		// The victory panel starts hidden and is reached through the results UI.
		victory.gameObject.SetActive(false);
		results.victoryUI = victory;
		return results;
	}

	static void Tutorial()
	{
		GameObject camera = UICamera();
		GameGrid grid;
		WordProcessor wordProcessor;
		GameObject submit;
		Game game = Round(camera, out grid, out wordProcessor, out submit);
		// The tutorial hides the word label; TutorialLogic is later handed its object.
		wordProcessor.wordLabel.gameObject.SetActive(false);
		TweenPosition jiggle = Tween<TweenPosition>(submit, 0.5f);
		jiggle.to = new Vector3(20, 0, 0);
		// The curve runs 0, 1, -1, 0 over half a second, so the button swings toward its 20-unit
		// offset, then as far the other way, then back: a shake.
		jiggle.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, -1f), new Keyframe(1f, 0f));
		TweenColor flash = Tween<TweenColor>(Add<UISprite>("Sprite", submit).gameObject, 0.5f);
		flash.to = Color.red;
		// The flash peaks at red halfway through and fades back by the end.
		flash.animationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));

		GameObject container = Obj("TutorialContainer", camera);
		TutorialLogic tutorial = container.AddComponent<TutorialLogic>();
		tutorial.game = game;
		tutorial.gameGrid = grid;
		tutorial.wordProcessor = wordProcessor;
		tutorial.buttonWordSubmit = submit;
		tutorial.wordLabel = wordProcessor.wordLabel.gameObject;
		GameObject progress = Obj("ProgressButton", container);
		progress.AddComponent<UIAnchor>();
		GameObject background = Touchable("Background", progress);
		// The first tutorial message sits on this background, and a click on it calls
		// TutorialButtonProgress.
		background.AddComponent<UIButton>().onClick.Add(Call(tutorial, "TutorialButtonProgress"));
		Tween<TweenAlpha>(background, 0.3f);
		Label("Message", background, "Hello fellow chemist!\n\nPress me to continue");

		// The timer label reads 60, sits 400 above centre and starts hidden, with a scale tween
		// ready.
		tutorial.timerObject = Label("Timer", camera, "60").gameObject;
		tutorial.timerObject.transform.localPosition = new Vector3(0, 400, 0);
		Tween<TweenScale>(tutorial.timerObject, 0.3f);
		tutorial.timerObject.SetActive(false);
		tutorial.powerUpUI = Obj("PowerupUI", camera);
		Tween<TweenAlpha>(tutorial.powerUpUI, 0.3f);
		tutorial.powerScrollBar = Obj("ScrollingPowerUps", tutorial.powerUpUI);
		// When played, the powerup bar's tween slides it to x -300 over one second.
		Tween<TweenPosition>(tutorial.powerScrollBar, 1f).to = new Vector3(-300, 0, 0);
		tutorial.powerUpUI.SetActive(false);
		tutorial.fullScreenDim = Add<UISprite>("FullScreenDim", container).gameObject;
		tutorial.highlightShadows = Obj("HighlightShadows", container);
		// runOnlyOnce is turned off so the shadows keep re-anchoring.
		tutorial.highlightShadows.AddComponent<UIAnchor>().runOnlyOnce = false;
		foreach (string side in new[] { "Top", "Bottom" })
		{
			UISprite shadow = Add<UISprite>(side, tutorial.highlightShadows);
			// Both shadows start fully transparent, and their fades start from 0 too.
			shadow.alpha = 0f;
			Tween<TweenAlpha>(shadow.gameObject, 0.3f).from = 0f;
		}
		tutorial.endTutorialButtons = Obj("EndButtons", container);
		// Each end button is assigned to its TutorialLogic field inside the Label call, so the
		// field holds the object the label is put on.
		Label("Label", tutorial.buttonPlay = PlainButton("PlayButton", tutorial.endTutorialButtons, Call(tutorial, "EndTutorialPlayButtonClicked")).gameObject, "Play");
		Label("Label", tutorial.buttonMainMenu = PlainButton("MainMenuButton", tutorial.endTutorialButtons, Call(tutorial, "EndTutorialMainMenuButtonClicked")).gameObject, "Main Menu");
		Label("Label", tutorial.buttonRestartTutorial = PlainButton("RestartButton", tutorial.endTutorialButtons, Call(tutorial, "EndTutorialRestartTutorialButtonClicked")).gameObject, "Restart");
		// The end-of-tutorial buttons start hidden, while Skip stays directly under the container.
		tutorial.endTutorialButtons.SetActive(false);
		Label("Label", tutorial.buttonSkipTutorial = PlainButton("SkipButton", container, Call(tutorial, "SkipPressed")).gameObject, "Skip");
		// Every tutorial button also reports to PlayButtonClick through UIEventListener, besides
		// its own onClick delegate.
		foreach (GameObject b in new[] { background, tutorial.buttonPlay, tutorial.buttonMainMenu, tutorial.buttonRestartTutorial, tutorial.buttonSkipTutorial })
			UIEventListener.Get(b).onClick += tutorial.PlayButtonClick;
		tutorial.audioSource = container.AddComponent<AudioSource>();
		tutorial.buttonClickSound = Clip("pop");
		tutorial.popInSound = Clip("popIn");
	}
	#endregion

	#region Friends and scores
	static void Multiplayer()
	{
		GameObject camera = UICamera();
		FriendLoader loader = Add<FriendLoader>("FriendLoader", camera);
		UIScrollView scroll = Add<UIScrollView>("ScrollView", camera);
		FriendGrid grid = Add<FriendGrid>("FriendGrid", scroll.gameObject);
		grid.gameObject.AddComponent<UIGrid>();
		grid.friendScrollview = scroll;
		loader.friendGrid = grid;
		// The loader and the grid share one spinner object, and View More calls ShowMore on the
		// grid.
		loader.loadSpinner = grid.loadSpinner = Add<UISprite>("LoadSpinner", camera).gameObject;
		grid.viewMoreObject = PlainButton("ViewMoreButton", scroll.gameObject, Call(grid, "ShowMore")).gameObject;
		Label("Label", grid.viewMoreObject, "View More");

		GameObject friend = Touchable("FriendButton", null);
		FriendButton button = friend.AddComponent<FriendButton>();
		button.myButton = friend.AddComponent<UIButton>();
		button.friendImage = Add<UITexture>("Picture", friend);
		button.friendName = Label("Name", friend);
		button.myTurn = Label("Turn", friend);
		button.myWinLoss = Label("WinLoss", friend);
		grid.friendPrefab = EngineHost.Prefab(friend);
		Back("BackButton", camera, loader, "GoToMainMenu");
	}

	static void Highscores()
	{
		GameObject camera = UICamera();
		HighScoresManager manager = Add<HighScoresManager>("HighScoresManager", camera);
		manager.HighscoreView = Add<UIScrollView>("ScrollView", camera);
		manager.HighscoreGrid = Add<UIGrid>("Grid", manager.HighscoreView.gameObject);
		HighscoreItem item = Obj("HighscoreItem", null).AddComponent<HighscoreItem>();
		// UIDragScrollView on each row lets a drag over a row scroll the highscore view.
		item.gameObject.AddComponent<UIDragScrollView>();
		item.Name = Label("Name", item.gameObject);
		item.Score = Label("Score", item.gameObject);
		manager.HighscoreItemPrefab = EngineHost.Prefab(item.gameObject).transform;
		// The World and Mine buttons call the manager's score requests by name.
		Label("Label", Button("WorldButton", camera, Call(manager, "GetWorldScoresButton")), "World");
		Label("Label", Button("MineButton", camera, Call(manager, "GetMyScoresButton")), "Mine");
		Back("BackButton", camera, manager, "GoBackToMain");
	}

	/// <summary>
	/// The same layout as Multiplayer, but the controller holds the grid, and the friend button has
	/// no turn or win-loss labels.
	/// </summary>
	static void GoldFriendList()
	{
		GameObject camera = UICamera();
		GoldFriendListController controller = Add<GoldFriendListController>("GoldFriendListController", camera);
		UIScrollView scroll = Add<UIScrollView>("ScrollView", camera);
		GoldFriendGrid grid = Add<GoldFriendGrid>("GoldFriendGrid", scroll.gameObject);
		grid.gameObject.AddComponent<UIGrid>();
		grid.friendScrollview = scroll;
		grid.viewMoreObject = PlainButton("ViewMoreButton", scroll.gameObject, Call(grid, "ShowMore")).gameObject;
		Label("Label", grid.viewMoreObject, "View More");
		controller.friendGrid = grid;

		GameObject friend = Touchable("GoldFriendButton", null);
		GoldFriendButton button = friend.AddComponent<GoldFriendButton>();
		button.myButton = friend.AddComponent<UIButton>();
		button.friendImage = Add<UITexture>("Picture", friend);
		button.friendName = Label("Name", friend);
		grid.friendPrefab = EngineHost.Prefab(friend);
	}
	#endregion
}
