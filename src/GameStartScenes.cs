/*
 * Builds the game's two scenes in code: it creates game objects, adds the game's components and
 * fills their fields, mostly as name and value pairs, from the Content that buildContent returns
 * at the start of each build. SampleScene adds the managers, the wall colliders, a LevelGenerator
 * fed with three level configs, the bullet-destroying screen edges and every canvas screen. The
 * pattern-editor scene shares the camera, input, sound, shop, pause and common UI, but builds
 * tilemap wave patterns and a PatternEditor in place of levels and waves. Both builds end with
 * buildPlayer, and builders pass what they make onward: the Cam to buildPlayer, the canvas to the
 * screen builders, and c.iaps to both Shop and SuitsScreen.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The two scenes: "SampleScene", the game, and "pattern-editor", where wave patterns are tried out.
/// </summary>
public static partial class GameStart
{
    private static void BuildSampleScene()
    {
        // Built first because the later steps read from it: the prefabs holder for templates, the
        // enemies, shop catalogues, avatar, coin and the shared screenCenterPos.
        var c = buildContent();
        // The level configs must exist before LevelGenerator is added below, which receives the
        // array as levelConfigs.
        var levels = buildLevels(c);

        // Unity's UI only receives pointer and touch events when the scene has an EventSystem.
        obj("EventSystem").AddComponent<EventSystem>();
        // The returned Cam is kept only so buildPlayer can give it the Player at the very end.
        var cam = buildCameraAndInput(c);
        buildSound();
        // The AudioSource is added to a separate object named music, not to MusicMan itself, and
        // MusicMan receives it as musicSource along with its four tracks.
        add<MusicMan>(obj("MusicMan"), "musicSource", obj("music").AddComponent<AudioSource>(),
            "gameOver", sound("gameOverMusic", 8), "mainMenu", sound("mainMenuMusic", 30),
            "gameplay", sound("gameplayMusic", 30), "win", sound("winMusic", 8));
        buildShop(c);

        var wallsGo = obj("level walls");
        // Side walls are 1 wide and 20 tall, centred at y 2, so they reach from y -8 to 12; their
        // inner faces sit at x -0.5 and 13.5. Both colliders go to LevelGenerator as leftCollider
        // and rightCollider.
        var leftWall = levelWall(wallsGo.transform, "left", -1, 2, 1, 20);
        var rightWall = levelWall(wallsGo.transform, "right", 14, 2, 1, 20);
        // Top and bottom are rows of unit blocks, so that a boid's ray towards the nearest block's
        // centre meets the wall's face and steers it off the wall, not along it.
        for (int x = -5; x < 25; x++)
        {
            // With x from -5 to 24 the centres run from -4.5 to 24.5, so the 30 blocks in each row
            // cover x -5 to 25, past both side walls; the bottom row is centred at y -2 and the
            // top at y 6.
            levelWall(wallsGo.transform, "bottom", x + 0.5f, -2, 1, 1);
            levelWall(wallsGo.transform, "top", x + 0.5f, 6, 1, 1);
        }

        // Templates go under c.prefabs; LevelGenerator gets this one's GroundTile component as
        // groundTileInst.
        var groundTileGo = obj("GroundTile", c.prefabs);
        add<GroundTile>(groundTileGo, "view", spriteRenderer(groundTileGo, "ground", 4, 8));
        // The pointer carries only a sprite; LevelGenerator is handed its transform as
        // whereEnemyInst.
        var wavePointer = obj("WavePointer", c.prefabs);
        spriteRenderer(wavePointer, "pointer", 0.4f, 0.4f);
        // Cloud particles sit at (0, 7), one unit above the top wall row's centre.
        var clouds = obj("clouds", null, 0, 7).AddComponent<ParticleSystem>();
        add<LevelGenerator>(obj("LevelGenerator"),
            "groundTileInst", groundTileGo.GetComponent<GroundTile>(), "screenCenterPos", c.screenCenterPos,
            "leftCollider", leftWall, "rightCollider", rightWall, "cloudsParticles", clouds,
            "levelConfigs", levels, "whereEnemyInst", wavePointer.transform);
        // WaveManager and the sequences and managers below get no fields set here.
        obj("WaveManager").AddComponent<WaveManager>();

        // The win effect is a template too: ConfettiEffect plays through its own AudioSource on
        // the same object, and WinSequence is given the particle system as winParticlesInst.
        var winParticlesGo = obj("WinParticles", c.prefabs);
        var winParticles = winParticlesGo.AddComponent<ParticleSystem>();
        add<ConfettiEffect>(winParticlesGo, "sfxSrc", winParticlesGo.AddComponent<AudioSource>());
        add<WinSequence>(obj("WinSequence"), "winParticlesInst", winParticles);
        obj("GameOverSequence").AddComponent<GameOverSequence>();
        obj("PauseMan").AddComponent<PauseMan>();
        obj("AdManager").AddComponent<AdManager>();
        obj("GameCenterMan").AddComponent<GameCenterMan>();
        obj("HitFreeze").AddComponent<HitFreeze>();

        // Each of the four edges is a trigger on BulletDestroyerLayer with tag BulletDestroyer;
        // none is sized or placed here, and BulletDestroyer receives them together with
        // screenCenterPos.
        var bulletDestroyerGo = obj("BulletDestroyer");
        add<BulletDestroyer>(bulletDestroyerGo, "screenCenterPos", c.screenCenterPos,
            "bottom", screenEdge(bulletDestroyerGo.transform, "bottom"), "top", screenEdge(bulletDestroyerGo.transform, "top"),
            "left", screenEdge(bulletDestroyerGo.transform, "left"), "right", screenEdge(bulletDestroyerGo.transform, "right"));
        add<ListenerFollower>(obj("AudioListener"), "listenerTargetPos", c.listenerTargetPos);

        // Common UI goes in before the menu and game screens, all under this one canvas.
        var canvas = obj("Canvas").transform;
        buildCommonUi(canvas);
        buildMenuScreens(canvas, c);
        buildGameScreens(canvas, c);
        buildPlayer(c, cam);
    }

    private static void BuildPatternEditor()
    {
        // The editor scene leaves out music, level walls, LevelGenerator, WaveManager, the win,
        // game over, ad and Game Center objects, and the menu and game screens.
        var c = buildContent();

        obj("EventSystem").AddComponent<EventSystem>();
        var cam = buildCameraAndInput(c);
        buildSound();
        buildShop(c);
        obj("PauseMan").AddComponent<PauseMan>();
        add<ListenerFollower>(obj("AudioListener"), "listenerTargetPos", c.listenerTargetPos);
        buildCommonUi(obj("Canvas").transform);

        // Built with no tiles, this pattern becomes the editor's patternInst.
        var patternInst = buildPattern(c.prefabs, "EmptyPattern");
        // Both patterns go under c.prefabs. The flies pattern puts two creatures on one tile: the
        // SpawnTile at (2, 2) gets both the neutral and the attacker fly in its elementInst array.
        var patterns = new List<EnemyWavePattern>
        {
            buildPattern(c.prefabs, "DummiesPattern", new SpawnTileAt(1, 1, c.enemies.dummy), new SpawnTileAt(3, 1, c.enemies.dummy)),
            buildPattern(c.prefabs, "FliesPattern", new SpawnTileAt(2, 2, c.enemies.flieNeutral, c.enemies.flieAttacker)),
        };
        var e = c.enemies;
        // This pattern has no parent and is not kept: it lays one tile per creature kind along
        // rows 0 and 3 and a player tile at (1, 5). A lone null argument binds to the params array
        // itself, so that tile's creatures is null and buildPattern makes it a PlayerPosTile.
        buildPattern(null, "EnemyWavePattern",
            new SpawnTileAt(0, 0, e.dummy), new SpawnTileAt(2, 0, e.dummyExplosive), new SpawnTileAt(4, 0, e.flieNeutral),
            new SpawnTileAt(6, 0, e.flieAttacker), new SpawnTileAt(8, 0, e.flieBomber), new SpawnTileAt(0, 3, e.pig),
            new SpawnTileAt(2, 3, e.pigExplosive), new SpawnTileAt(4, 3, e.zombie), new SpawnTileAt(6, 3, e.snail),
            new SpawnTileAt(8, 3, e.bunny), new SpawnTileAt(10, 3, e.turtle), new SpawnTileAt(1, 5, null));
        // The editor's fields are assigned directly; minPos and maxPos are empty marker objects at
        // (1, -1) and (13, 4).
        var editor = obj("PatternEditor").AddComponent<PatternEditor>();
        editor.patternInst = patternInst;
        editor.patterns = patterns;
        editor.minPos = obj("minPos", null, 1, -1).transform;
        editor.maxPos = obj("maxPos", null, 13, 4).transform;
        buildPlayer(c, cam);
    }

    #region managers

    /// <summary>
    /// Built last, so that everything listening for the player's events has subscribed by the time
    /// its Start runs.
    /// </summary>
    private static void buildPlayer(Content c, Cam cam)
    {
        set(cam, "player", add<Player>(obj("Player"), "avatarInstance", c.avatar));
    }

    private static Cam buildCameraAndInput(Content c)
    {
        // obj places the camera at (3.89, 2); the position is then set again only to add z -10,
        // putting the camera in front of the z 0 plane, which an unrotated Unity camera looking
        // along +z sees.
        var camGo = obj("Main Camera", null, 3.89f, 2);
        camGo.transform.position = new Vector3(3.89f, 2, -10);
        camGo.AddComponent<ScreenshotMaker>();
        // Cam and PlayerInput receive the same screenCenterPos that LevelGenerator and
        // BulletDestroyer get in the game scene.
        var cam = add<Cam>(camGo, "cam", camGo.AddComponent<Camera>(), "screenCenterPos", c.screenCenterPos);
        add<PlayerInput>(obj("PlayerInput"), "screenCenterPos", c.screenCenterPos);
        var slingshotGo = obj("Slingshot");
        // The joystick base and stick are children of Slingshot, and Slingshot gets both
        // transforms.
        var joystickBase = obj("joystickBase", slingshotGo.transform);
        spriteRenderer(joystickBase, "joystickBase");
        var joystickStick = obj("joystickStick", slingshotGo.transform);
        spriteRenderer(joystickStick, "joystickStick", 0.5f, 0.5f);
        add<Slingshot>(slingshotGo, "joystickBase", joystickBase.transform, "joystickStick", joystickStick.transform);
        // MoneyManager is built here, so both scenes have it; it gets the shared moneyBook, which
        // NotEnoughCoinsScreen also receives, and the coin template.
        add<MoneyManager>(obj("MoneyManager"), "moneyBook", c.moneyBook, "coinInst", c.coin);
        return cam;
    }

    private static void buildSound()
    {
        // SoundManager gets no fields; MenuSfx plays its six clips through the player made on
        // MenuSfxPlayer.
        obj("SoundManager").AddComponent<SoundManager>();
        add<MenuSfx>(obj("MenuSfx"),
            "sfxPlayer", audioPlayer(obj("MenuSfxPlayer")),
            "purchaseSfx", sounds("purchase"), "equipGunSfx", sounds("equipGun"), "equipSkinSfx", sounds("equipSkin"),
            "buttonSfx", sounds("button"), "closeWindowSfx", sounds("closeWindow"), "addCoinsSfx", sounds("addCoins"));
    }

    private static void buildShop(Content c)
    {
        // The same c.iaps list is read again by index in buildMenuScreens for the suit bundles.
        add<Shop>(obj("Shop"), "guns", c.guns, "hats", c.hats, "shirts", c.shirts, "iaps", c.iaps);
    }

    private static void buildCommonUi(Transform canvas)
    {
        // The ColorScreen object is a child of the canvas, but its image is made on the canvas
        // itself and only linked through colorImg.
        add<ColorScreen>(obj("ColorScreen", canvas), "colorImg", image(canvas, "color"));
        var loadingGo = obj("EnterHouseLoading");
        // The bar image is created inside the content holder, and EnterHouseLoading gets both.
        var loadingContent = holder(loadingGo.transform, "content");
        add<EnterHouseLoading>(loadingGo, "barImg", image(loadingContent, "enterBar"), "content", loadingContent);
    }

    private static Collider2D levelWall(Transform parent, string name, float x, float y, float width, float height)
    {
        // The box is width by height, centred on (x, y), on ObstacleLayer; it is returned as
        // Collider2D so the side walls can be handed to LevelGenerator.
        var col = obj(name, parent, x, y, ObstacleLayer).AddComponent<BoxCollider2D>();
        col.size = new Vector2(width, height);
        return col;
    }

    private static BoxCollider2D screenEdge(Transform parent, string name)
    {
        var col = obj(name, parent, layer: BulletDestroyerLayer, tag: "BulletDestroyer").AddComponent<BoxCollider2D>();
        // As triggers, the edges report bullets entering them instead of blocking them.
        col.isTrigger = true;
        return col;
    }

    #endregion

    #region levels

    private static WaveSetup wave(float density, params string[] kinds)
    {
        // Each kind must name a public field of WaveSetup; dummy starts false so only listed kinds
        // are on. Example: wave(0.1f, "dummy", "flieNeutral") gives dencity 0.1 with dummy and
        // flieNeutral true. An unknown name makes GetField return null and SetValue throw
        // NullReferenceException.
        var w = new WaveSetup { dencity = density, dummy = false };
        foreach (var kind in kinds)
            typeof(WaveSetup).GetField(kind).SetValue(w, true);
        return w;
    }

    /// <summary>
    /// Three level configs with rising startLevel; across them the waves bring every creature kind
    /// and the houses every house kind.
    /// </summary>
    private static LevelConfigVariable[] buildLevels(Content c)
    {
        // Fields not named here are not set: Level1 gets no rewardAmount and only Level3 sets
        // levelDistance (14). Coin drop chance falls from 0.5 to 0.3 to 0.2 as startLevel goes 0,
        // 1, 2, and each config shares c.enemies and has two waves of density 0.1.
        return new[]
        {
            asset<LevelConfigVariable>("Level1", "startLevel", 0, "enemyInsts", c.enemies, "coinDropChance", 0.5f,
                "waves", new[] { wave(0.1f, "dummy"), wave(0.1f, "dummy", "flieNeutral") },
                "possibleHouses", new[] { c.house, c.nonWalkableHouse }),
            asset<LevelConfigVariable>("Level2", "startLevel", 1, "enemyInsts", c.enemies, "rewardAmount", 15, "coinDropChance", 0.3f,
                "waves", new[] { wave(0.1f, "pig", "dummyExplosive"), wave(0.1f, "flieBomber", "flieAttacker") },
                "possibleHouses", new[] { c.house, c.cashHouse, c.nonWalkableHouse }),
            asset<LevelConfigVariable>("Level3", "startLevel", 2, "enemyInsts", c.enemies, "levelDistance", 14f, "rewardAmount", 20, "coinDropChance", 0.2f,
                "waves", new[] { wave(0.1f, "zombie", "snail"), wave(0.1f, "bunny", "pigExplosive", "turtle") },
                "possibleHouses", new[] { c.drugStore, c.cashHouse, c.nonWalkableHouse }),
        };
    }

    /// <summary>
    /// One tile of a wave pattern: the grid cell (x, y) and the creatures its SpawnTile receives.
    /// </summary>
    private struct SpawnTileAt
    {
        public int x, y;
        public Creature[] creatures;

        /// <summary>
        /// No creatures makes it the player's tile.
        /// </summary>
        public SpawnTileAt(int x, int y, params Creature[] creatures)
        {
            this.x = x;
            this.y = y;
            // The array is kept as passed, so a null argument stays null rather than becoming an
            // empty array.
            this.creatures = creatures;
        }
    }

    private static EnemyWavePattern buildPattern(Transform parent, string name, params SpawnTileAt[] tiles)
    {
        // Each pattern is a named object holding one Tilemap child, which is given to
        // EnemyWavePattern as tilemap.
        var go = obj(name, parent);
        var tilemap = obj("tilemap", go.transform).AddComponent<Tilemap>();
        foreach (var t in tiles)
        {
            // The null test comes first so that || skips reading creatures[0] when the array is
            // null; a null first creature also yields the player tile.
            TileBase tile = t.creatures == null || t.creatures[0] == null
                ? (TileBase)asset<PlayerPosTile>("PlayerPosTile")
                : asset<SpawnTile>("SpawnTile", "elementInst", t.creatures);
            // Tiles sit at z 0; Tilemap.SetTile replaces any tile already at that cell, so two
            // entries with the same x and y leave only the later one.
            tilemap.SetTile(new Vector3Int(t.x, t.y, 0), tile);
        }
        return add<EnemyWavePattern>(go, "tilemap", tilemap);
    }

    #endregion

    #region screens

    private static void buildMenuScreens(Transform canvas, Content c)
    {
        Transform content;
        // screen<T> returns the screen component and puts its content transform into content,
        // which the lines after each call fill; the same variable is reused for each screen in
        // turn.
        screen<PrivacyPolicyScreen>(canvas, out content, true);

        var menu = screen<MenuScreen>(canvas, out content);
        menu.coinsAmountText = text(content, "coinsAmountText");
        menu.levelNumberText = text(content, "levelNumberText");
        set(menu, "gunsAffordMark", holder(content, "gunsAffordMark"));
        set(menu, "hatsAffordMark", holder(content, "hatsAffordMark"));
        set(menu, "shirtsAffordMark", holder(content, "shirtsAffordMark"));
        set(menu, "leaderboardBtnTr", holder(content, "leaderboardBtn"));

        // The price and timer texts are made inside their holders rather than directly in content.
        var shop = screen<ShopScreen>(canvas, out content);
        shop.coinsAmountText = text(content, "coinsAmountText");
        shop.productNameText = text(content, "productNameText");
        shop.productIcon = image(content, "productIcon");
        shop.coinsPriceHolder = holder(content, "coinsPriceHolder");
        shop.priceCoinsText = text(shop.coinsPriceHolder, "priceCoinsText");
        shop.realPriceHolder = holder(content, "realPriceHolder");
        shop.priceRealText = text(shop.realPriceHolder, "priceRealText");
        shop.timerAmountHolder = holder(content, "timerAmountHolder");
        shop.timerText = text(shop.timerAmountHolder, "timerText");
        shop.equipHolder = holder(content, "equipHolder");
        shop.equipedHolder = holder(content, "equipedHolder");
        shop.shopItemsHolder = holder(content, "shopItemsHolder");
        // ShopProduct is a template under c.prefabs, with its icon and both backgrounds as its
        // children.
        var productGo = obj("ShopProduct", c.prefabs);
        shop.shopProductInst = add<ShopProduct>(productGo,
            "iconImg", image(productGo.transform, "icon"),
            "equipedBkg", holder(productGo.transform, "equipedBkg"), "purchasedBkg", holder(productGo.transform, "purchasedBkg"));

        var notEnough = screen<NotEnoughCoinsScreen>(canvas, out content);
        set(notEnough, "moneyBook", c.moneyBook);
        set(notEnough, "howManyCoins", text(content, "howManyCoins"));

        var settings = screen<SettingsScreen>(canvas, out content);
        soundSwitches(settings, content);

        screen<LicencesScreen>(canvas, out content);

        var suits = screen<SuitsScreen>(canvas, out content);
        // The order of c.iaps matters: entries 0 and 1 must be ScrObj_Bundle objects for the
        // yellow and golden suit, otherwise the cast throws InvalidCastException, and fewer than
        // two entries throws on the index.
        suits.yellowSuitBundle = (ScrObj_Bundle)c.iaps[0];
        suits.goldenSuitBundle = (ScrObj_Bundle)c.iaps[1];
        suits.yellowSuitPrice = text(content, "yellowSuitPrice");
        suits.goldenSuitPrice = text(content, "goldenSuitPrice");
        suits.buyBtnYellowSuitTr = holder(content, "buyYellowSuit");
        suits.doneYellowSuitTr = holder(content, "doneYellowSuit");
        suits.buyBtnGoldenSuitTr = holder(content, "buyGoldenSuit");
        suits.doneGoldenSuitTr = holder(content, "doneGoldenSuit");
        // Each IAP button is created inside its buy holder; the price texts and done markers stay
        // separate fields.
        suits.yellowSuitBtn = iapButton(suits.buyBtnYellowSuitTr, suits, suits.yellowSuitBundle);
        suits.goldenSuitBtn = iapButton(suits.buyBtnGoldenSuitTr, suits, suits.goldenSuitBundle);

        var promo = screen<PromoScreen>(canvas, out content);
        promo.promoName = text(content, "promoName");
    }

    /// <summary>
    /// The sfx and music switch buttons with their on and off sprites.
    /// </summary>
    private static void soundSwitches(UiScreen screen, Transform content)
    {
        set(screen, "sfxButton", image(content, "sfxButton"));
        set(screen, "sfxButtonOn", sprite("sfxOn"));
        set(screen, "sfxButtonOff", sprite("sfxOff"));
        set(screen, "musicButton", image(content, "musicButton"));
        set(screen, "musicButtonOn", sprite("musicOn"));
        set(screen, "musicButtonOff", sprite("musicOff"));
    }

    private static IAPButton iapButton(Transform parent, SuitsScreen suits, ScrObj_Bundle bundle)
    {
        // The button's productId is the bundle's inappCode, so a null bundle throws here; both
        // purchase outcomes are routed to the SuitsScreen handlers.
        var btn = obj("IAPButton", parent).AddComponent<IAPButton>();
        btn.productId = bundle.inappCode;
        btn.onPurchaseComplete.AddListener(suits.purchaseSuccess);
        btn.onPurchaseFailed.AddListener(suits.purchaseFail);
        return btn;
    }

    private static void buildGameScreens(Transform canvas, Content c)
    {
        Transform content;
        // GameScreen, PauseScreen and LevelPassedScreen each get their own bar and text objects;
        // none is shared between screens.
        var game = screen<GameScreen>(canvas, out content);
        game.waveBar = image(content, "waveBar");
        game.healthBar = image(content, "healthBar");
        game.coinsAmountText = text(content, "coinsAmountText");
        game.waveNumberText = text(content, "waveNumberText");

        var pause = screen<PauseScreen>(canvas, out content);
        pause.waveBar = image(content, "waveBar");
        pause.healthBar = image(content, "healthBar");
        pause.coinsAmountText = text(content, "coinsAmountText");
        pause.levelNumberText = text(content, "levelNumberText");
        pause.waveNumberText = text(content, "waveNumberText");
        // The pause screen reuses the settings sound switches, with its own buttons and the same
        // sprite names.
        soundSwitches(pause, content);

        var cont = screen<ContinueScreen>(canvas, out content);
        cont.continueBar = image(content, "continueBar");
        cont.noThanksHolder = holder(content, "noThanksHolder");

        var gameOver = screen<GameOverScreen>(canvas, out content);
        gameOver.coinsAmountHolder = holder(content, "coinsAmountHolder");
        // The gained-coins text is inside coinsAmountHolder, while the total coins text sits in
        // content.
        gameOver.gainCoinsAmountText = text(gameOver.coinsAmountHolder, "gainCoinsAmountText");
        gameOver.coinsAmountText = text(content, "coinsAmountText");
        gameOver.levelNumberText = text(content, "levelNumberText");

        var passed = screen<LevelPassedScreen>(canvas, out content);
        passed.levelNumberText = text(content, "levelNumberText");
        passed.gainAmountText = text(content, "gainAmountText");
        passed.healthBar = image(content, "healthBar");
        passed.coinsAmountText = text(content, "coinsAmountText");

        var expired = screen<ItemExpiredScreen>(canvas, out content);
        expired.coinsAmountText = text(content, "coinsAmountText");
        expired.productNameText = text(content, "productNameText");
        expired.productIcon = image(content, "productIcon");
        expired.coinsPriceHolder = holder(content, "coinsPriceHolder");
        expired.priceCoinsText = text(expired.coinsPriceHolder, "priceCoinsText");
        expired.buyAdHolder = holder(content, "buyAdHolder");
        expired.equipedHolder = holder(content, "equipedHolder");
        expired.timerAmountHolder = holder(content, "timerAmountHolder");
        expired.timerText = text(expired.timerAmountHolder, "timerText");

        // ErrorScreen takes one icon image and three sprites to show in it.
        var error = screen<ErrorScreen>(canvas, out content);
        set(error, "errorMessage", text(content, "errorMessage"));
        set(error, "iconImg", image(content, "icon"));
        set(error, "errorSprite", sprite("error"));
        set(error, "warningSprite", sprite("warning"));
        set(error, "infoSprite", sprite("info"));

        // AfterAdScreen gets no fields; only its content is made.
        screen<AfterAdScreen>(canvas, out content);
    }

    #endregion
}
