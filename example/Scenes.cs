// The engine's part that Unity's editor would hold: the game's three scenes and its prefabs, built in code.
// Each object, component, tag and child is one that a script looks up or holds. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The constructor builds every prefab once and keeps it in the fields. boot, menu and game are the
/// scene builders Host registers under indices 0, 1 and 2, and they wire those prefabs into
/// components. The prefabs therefore exist before any scene is built.
/// </summary>
public class Scenes
{
    /// <summary>
    /// World units per tile. Tile coordinates are multiplied by it, so tile (4, -2) sits at (1.6,
    /// -0.8).
    /// </summary>
    const float tile = .4f;
    /// <summary>
    /// One mixer is shared: boot() hands it to DataHandler through an AudioMixerGroup, and
    /// Host.show reads MusicVolume and SoundeffectVolume from it.
    /// </summary>
    public readonly AudioMixer mixer = new AudioMixer();
    GameObject warning, particle, spreader, unlockMessage, tapEffect, objectiveStar, emptyStar, fullStar;
    GameObject movesIcon, collectIcon, goalIcon, restrictedIcon;
    /// <summary>
    /// A level's index in levels is its level number: Level1 (goal) is 0 and Level2 (crystals) is
    /// 1.
    /// </summary>
    readonly List<GameObject> levels = new List<GameObject>(), playerSkins = new List<GameObject>(), enemySkins = new List<GameObject>(), secretSkins = new List<GameObject>();

    /// <summary>
    /// A plain object with a Transform; the tag defaults to Untagged unless one is given.
    /// </summary>
    static GameObject make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
    {
        GameObject go = new GameObject(name);
        place(go, parent, x, y);
        go.tag = tag;
        return go;
    }

    /// <summary>
    /// Like make, but with a RectTransform and an active flag, so screens and panels can start
    /// hidden.
    /// </summary>
    static GameObject ui(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        place(go, parent, x, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// SetParent with worldPositionStays false followed by localPosition makes x and y relative to
    /// the parent; z is always 0.
    /// </summary>
    static void place(GameObject go, Transform parent, float x, float y)
    {
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
    }

    static GameObject panel(string name, Transform parent, bool active = true, float x = 0, float y = 0)
    {
        GameObject go = ui(name, parent, x, y, active);
        go.AddComponent<Image>();
        return go;
    }

    static Text text(string name, Transform parent, string value, float x = 0, float y = 0)
    {
        Text t = ui(name, parent, x, y).AddComponent<Text>();
        t.text = value;
        return t;
    }

    // An orthographic view 11 units high, centred on the origin.
    static GameObject camera()
    {
        GameObject camera = make("Main Camera", null, 0, 0, "MainCamera");
        // At z = -10 the camera sits in front of the z = 0 plane where every other object is
        // placed.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 5.5f;
        return camera;
    }

    static BoxCollider2D box(GameObject go, float size) => box(go, size, size);

    /// <summary>
    /// Every box is a trigger, so contacts arrive through OnTriggerEnter2D, as PlayerMovement
    /// handles them, rather than as collisions.
    /// </summary>
    static BoxCollider2D box(GameObject go, float width, float height)
    {
        BoxCollider2D c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        c.isTrigger = true;
        return c;
    }

    /// <summary>
    /// GetField with these flags finds only non-public instance fields of the runtime type; boot()
    /// uses it for DataHandler's audioGroups.
    /// </summary>
    static void setPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Prefabs come from factories passed to Engine.Prefab. crystal is assigned before the spreader
    /// factory that reads it.
    /// </summary>
    public Scenes()
    {
        warning = Engine.Prefab(() =>
        {
            GameObject w = make("Warning");
            // The warning's four sides start inactive.
            foreach (string side in new[] { "Top", "Right", "Bottom", "Left" }) make(side, w.transform).SetActive(false);
            return w;
        });
        particle = Engine.Prefab(() => { GameObject p = make("Particle"); p.layer = 8; p.AddComponent<SpriteRenderer>(); return p; });
        // ObjectSpread instantiates this prefab and calls Attraction.initialize on each copy,
        // which is why the Attraction component must be present.
        GameObject crystal = Engine.Prefab(() =>
        {
            GameObject c = make("Crystal");
            c.AddComponent<SpriteRenderer>();
            c.AddComponent<Rigidbody2D>();
            box(c, .2f);
            c.AddComponent<Attraction>();
            return c;
        });
        // Each spreader instance sends out copies of the crystal prefab.
        spreader = Engine.Prefab(() => { GameObject s = make("CrystalSpreader"); s.AddComponent<ObjectSpread>().spreadObject = crystal; return s; });
        unlockMessage = Engine.Prefab(() => text("UnlockMessage", null, "Secret unlocked!").gameObject);
        tapEffect = Engine.Prefab(() => panel("TapEffect", null));
        objectiveStar = Engine.Prefab(() => panel("Star", null));
        emptyStar = Engine.Prefab(() => panel("EmptyStar", null));
        // Only the full star carries a Sparkle particle system child.
        fullStar = Engine.Prefab(() => { GameObject s = panel("FullStar", null); make("Sparkle", s.transform).AddComponent<ParticleSystem>(); return s; });
        movesIcon = Engine.Prefab(() => icon("MovesIcon", "Moves"));
        collectIcon = Engine.Prefab(() => icon("CrystalIcon", "Crystals"));
        goalIcon = Engine.Prefab(() => icon("GoalIcon", "Reach the goal"));
        restrictedIcon = Engine.Prefab(() => icon("RestrictedMovesIcon", "Moves allowed"));

        // foreach gives each iteration its own look, so each factory captures its own colour,
        // "Blue" or "Green".
        foreach (string look in new[] { "Blue", "Green" }) playerSkins.Add(Engine.Prefab(() => skin("Player" + look, look)));
        secretSkins.Add(Engine.Prefab(() => skin("PlayerGold", "Gold")));
        // Enemy skins go through enemy(), so each carries the full enemy setup at the origin with
        // no parent.
        foreach (string look in new[] { "Red", "Purple" }) enemySkins.Add(Engine.Prefab(() => enemy("Enemy" + look, look, null, new Vector2())));
        levels.Add(Engine.Prefab(goalLevel));
        levels.Add(Engine.Prefab(crystalLevel));
    }

    /// <summary>
    /// The Label sits below the icon. The Info holder, 2 by 0.6, carries the description text.
    /// </summary>
    static GameObject icon(string name, string description)
    {
        GameObject i = panel(name, null);
        text("Label", i.transform, "", 0, -.3f);
        GameObject info = ui("Info", i.transform);
        ((RectTransform)info.transform).sizeDelta = new Vector2(2, .6f);
        text("Description", info.transform, description);
        return i;
    }

    /// <summary>
    /// Skins share the shape Root/Renderer/look name, the same one Host.show reads the look from.
    /// </summary>
    static GameObject skin(string name, string look)
    {
        GameObject s = make(name);
        GameObject r = make("Renderer", s.transform);
        r.AddComponent<SpriteRenderer>();
        make(look, r.transform);
        return s;
    }

    /// <summary>
    /// Every enemy is tagged Enemy, which PlayerMovement uses to step, stop and detect them. It
    /// holds a Renderer with a sprite and particles, and its UnsafeSpot is nested inside
    /// UnsafeHolder.
    /// </summary>
    GameObject enemy(string name, string look, Transform parent, Vector2 position)
    {
        GameObject e = make(name, parent, position.x, position.y, "Enemy");
        GameObject r = make("Renderer", e.transform);
        r.AddComponent<SpriteRenderer>();
        r.AddComponent<ParticleSystem>();
        make(look, r.transform);
        // The spot starts inactive, so Host.show reports no unsafe spot until it is turned on.
        GameObject spot = make("UnsafeSpot", make("UnsafeHolder", e.transform).transform);
        spot.SetActive(false);
        e.AddComponent<Rigidbody2D>();
        // Off until the enemy's first Update, so that it can't hit anything before its warning is up.
        box(e, .3f).enabled = false;
        EnemyMovement m = e.AddComponent<EnemyMovement>();
        m.speed = 3;
        m.warningSignal = warning;
        m.unsafeSpot = spot;
        return e;
    }

    /// <summary>
    /// Every level's Objectives gets the same star and the four icon prefabs.
    /// </summary>
    Objectives objectives(GameObject level)
    {
        Objectives o = level.AddComponent<Objectives>();
        o.star = objectiveStar;
        o.movesIcon = movesIcon;
        o.collectIcon = collectIcon;
        o.goalIcon = goalIcon;
        o.restrMoveIcon = restrictedIcon;
        return o;
    }

    // One tile of a level, at tile coordinates.
    static GameObject block(string name, string tag, Transform parent, int x, int y)
    {
        GameObject go = make(name, parent, x * tile, y * tile, tag);
        box(go, .3f);
        return go;
    }

    // Reach the goal: a wall above the start, a slide that turns the enemy up, a teleporter pair, a clone.
    GameObject goalLevel()
    {
        GameObject level = make("Level1");
        Objectives o = objectives(level);
        o.getToGoal = true;
        // The goal level sets targetMoves 6 and movesOffset 3, but not restrictedMoves.
        o.targetMoves = 6;
        o.movesOffset = 3;
        // The start is tile (0, -3), at (0, -1.2).
        make("PlayerPosition", level.transform, 0, -3 * tile);
        // The enemy starts at tile (4, -2), one row above the start, with move (-1, 0). It is a
        // child of the level's Enemies holder.
        enemy("Enemy", "Red", make("Enemies", level.transform).transform, new Vector2(4 * tile, -2 * tile)).GetComponent<EnemyMovement>().move = new Vector2(-1, 0);
        make("Crystals", level.transform);
        // The goal at tile (-1, 2) lies at (-0.4, 0.8).
        block("Goal", "Goal", level.transform, -1, 2).AddComponent<SpriteRenderer>();
        // The wall at tile (0, -1) is two tiles above the start, leaving tile (0, -2) free between
        // them.
        block("Wall", "Wall", level.transform, 0, -1);
        // The slide at tile (1, -2) lies in the enemy's starting row, left of it. PlayerMovement
        // treats the slide as a wall whenever sendToDirection(-move) returns zero.
        SlideController s = block("Slide", "Slide", level.transform, 1, -2).AddComponent<SlideController>();
        s.openSideA = new Vector2(1, 0);
        s.openSideB = new Vector2(0, 1);
        // Each teleporter names the other as its pair, so both directions work.
        Teleporter a = block("TeleporterA", "Teleporter", level.transform, 1, 0).AddComponent<Teleporter>();
        Teleporter b = block("TeleporterB", "Teleporter", level.transform, 3, 3).AddComponent<Teleporter>();
        a.pair = b;
        b.pair = a;
        // The clone at tile (-3, -3) shares the start's row. It is left Untagged, so
        // PlayerMovement's tag checks don't treat it as an enemy or a collectible.
        GameObject clone = block("PlayerClone", "Untagged", level.transform, -3, -3);
        clone.AddComponent<Rigidbody2D>();
        clone.AddComponent<PlayerClone>();
        return level;
    }

    // Collect both crystals within six moves; the goal then comes to the player.
    GameObject crystalLevel()
    {
        // Level2 uses restrictedMoves with targetMoves 6 and 2 crystals, and sets no getToGoal.
        GameObject level = make("Level2");
        Objectives o = objectives(level);
        o.restrictedMoves = true;
        o.crystals = 2;
        o.targetMoves = 6;
        // The start is tile (0, -2), at (0, -0.8).
        make("PlayerPosition", level.transform, 0, -2 * tile);
        // This level has no enemies, though its Enemies holder is still made.
        make("Enemies", level.transform);
        Transform crystals = make("Crystals", level.transform).transform;
        // Both crystals are tagged Collectible under the Crystals holder, at tiles (0, 0) and (1,
        // 0).
        block("Crystal1", "Collectible", crystals, 0, 0);
        block("Crystal2", "Collectible", crystals, 1, 0);
        // The goal shares Crystal1's tile (0, 0) and starts inactive.
        GameObject goal = block("Goal", "Goal", level.transform, 0, 0);
        goal.AddComponent<SpriteRenderer>();
        goal.SetActive(false);
        return level;
    }

    // Scene 0: the persistent DataHandler, the start burst and the launch Fader.
    public void boot()
    {
        // DataHandler receives every list and prefab from the fields filled in the constructor.
        DataHandler data = make("DataHandler").AddComponent<DataHandler>();
        data.levelPrefabs = levels;
        // One star entry per level prefab, so the two lists stay the same length.
        data.levels.AddRange(new[] { -1, -1 });
        data.playerSkins = playerSkins;
        data.enemySkins = enemySkins;
        data.secretSkins = secretSkins;
        data.crystalSpreder = spreader;
        data.unlockMessage = unlockMessage;
        // audioGroups is non-public, so it is set through setPrivate. Its single group points at
        // the shared mixer.
        setPrivate(data, "audioGroups", new[] { new AudioMixerGroup { audioMixer = mixer } });

        // The burst runs in scene 0 beside the DataHandler, using the particle prefab on layer 8.
        CollidingParticleSystem burst = make("Burst").AddComponent<CollidingParticleSystem>();
        burst.particle = particle;
        burst.speed = 2;
        burst.angle = 60;
        burst.lifespan = 1;
        burst.emissionRate = 100;
        burst.radius = .5f;
        burst.maximumParticles = 20;
        burst.timeBeforeDone = .5f;

        // The Fader is a full panel with a "Loading" text, set to wait 0.5 and then fade over 1.
        GameObject fader = panel("Fader", null);
        text("Loading", fader.transform, "Loading");
        Fader f = fader.AddComponent<Fader>();
        f.timeBeforeFading = .5f;
        f.fadeTime = 1;
    }

    static List<GameObject> difficulties(Transform card)
    {
        List<GameObject> toggles = new List<GameObject>();
        foreach (string d in new[] { "Easy", "Medium", "Hard" })
        {
            // Each toggle's x is the list count before it is added, minus one, so Easy, Medium and
            // Hard sit at x = -1, 0 and 1, all at y = -3.
            GameObject t = ui(d, card, toggles.Count - 1, -3);
            t.AddComponent<Toggle>();
            toggles.Add(t);
        }
        return toggles;
    }

    // Scene 1: the main menu with its screens, the mode carousel, settings, the currency shop and the store.
    public void menu()
    {
        // The main camera gets an AudioSource. The Music object holds its own AudioSource, which
        // Host.show checks through MusicPlayer.player.
        camera().AddComponent<AudioSource>();
        GameObject music = make("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<MusicPlayer>();

        // The menu canvas is tagged "canvas" and carries Autoscale; the game scene's canvas has
        // neither.
        GameObject canvas = ui("Canvas", null);
        canvas.tag = "canvas";
        canvas.AddComponent<Autoscale>();
        Transform c = canvas.transform;
        GameObject main = panel("Main", c);
        // The title floats upward at speed 0.2, changing direction every second, and spawns
        // tapEffect when tapped.
        Animate_floatTitle title = text("Title", main.transform, "Title", 0, 3).gameObject.AddComponent<Animate_floatTitle>();
        title.direction = new Vector2(0, 1);
        title.speed = .2f;
        title.timePerDirection = 1;
        title.interactEffect = tapEffect;

        // The mode selection screen starts hidden.
        GameObject modeSelect = panel("GameMode", c, false);
        GameObject modes = ui("Modes", modeSelect.transform);
        ((RectTransform)modes.transform).sizeDelta = new Vector2(6, 11);
        List<GameObject> cards = new List<GameObject>();
        List<Text> high = new List<Text>(), last = new List<Text>();
        List<Image> backgrounds = new List<Image>();
        List<GameObject> fires = new List<GameObject>();
        // The Classic and Tile cards each get a background, a hidden Fire panel and two score
        // texts. The Levels card is appended after them, so card indices match Entries 0, 1 and 2.
        foreach (string mode in new[] { "Classic", "Tile" })
        {
            GameObject card = panel(mode, modes.transform);
            backgrounds.Add(panel("Bg", card.transform).GetComponent<Image>());
            fires.Add(panel("Fire", card.transform, false));
            high.Add(text("HighScore", card.transform, "", 0, 2));
            last.Add(text("LastScore", card.transform, "", 0, 1));
            cards.Add(card);
        }
        // The lock covers the Tile card and shows a cost of "200"; Host.play refuses tile mode
        // while it is active.
        GameObject lockImage = panel("Lock", cards[1].transform);
        text("Cost", lockImage.transform, "200");
        GameObject levelCard = panel("Levels", modes.transform);
        cards.Add(levelCard);
        GameObject stars = ui("Stars", levelCard.transform, 0, 2);
        foreach (string kind in new[] { "Empty", "Full" })
        {
            GameObject row = ui(kind, stars.transform);
            // Each row holds three stars at x = -1, 0 and 1. The Empty row starts active and the
            // Full row inactive, because the active flag is kind == "Empty".
            for (int i = 0; i < 3; i++) panel(kind + "Star" + (i + 1), row.transform, kind == "Empty", i - 1);
        }

        MenuManager manager = make("Menu").AddComponent<MenuManager>();
        manager.modes = cards;
        manager.highScore = high;
        manager.latestScore = last;
        // Only the Classic and Tile cards get difficulty toggles; the Levels card has none.
        manager.difficulties_classic = difficulties(cards[0].transform);
        manager.difficulties_tile = difficulties(cards[1].transform);
        manager.difficultyEffects = new List<GameObject>();
        manager.tileLock = lockImage;
        manager.stars = stars;
        manager.objectives = ui("Objectives", levelCard.transform).transform;
        // Level details start hidden; the objectives holder on the Levels card is visible.
        manager.levelInfo = panel("LevelInfo", levelCard.transform, false);

        GameObject settings = panel("Settings", c, false);
        // Music and Sounds toggles sit in Settings, with a hyperlink opener below them.
        manager.music = ui("Music", settings.transform, 0, 1).AddComponent<Toggle>();
        manager.sounds = ui("Sounds", settings.transform).AddComponent<Toggle>();
        ui("Privacy", settings.transform, 0, -1).AddComponent<HyperlinkOpener>();

        GameObject shop = panel("CurrencyShop", c, false);
        GameObject failReport = panel("FailReport", c, false);
        // The shop's ad button uses functionality 0 and reports failure through the shared
        // FailReport panel.
        AdPlayer ad = adButton("AdButton", shop.transform, "+20", failReport, 0);

        GameObject store = panel("Store", c, false);
        text("Skins", store.transform, "Skins");
        // The screens are listed in the order of MenuScreenPhase: MAIN, GAMEMODE, SETTINGS,
        // CURRENCYSHOP, STORE.
        manager.menuPhases = new List<GameObject> { main, modeSelect, settings, shop, store };

        // The currency text sits at (2.2, 5), tagged CurrencyLabel, with a 1 by 0.5 trigger box;
        // the game scene builds the same label.
        manager.currency = text("Currency", c, "", 2.2f, 5);
        manager.currency.gameObject.tag = "CurrencyLabel";
        box(manager.currency.gameObject, 1, .5f);
        manager.debug = text("Debug", c, "", 0, -5);

        // The difficulty effects live on the Menu object. background and fire hold one entry each
        // for Classic and Tile, in card order.
        DifficultyEffectHandler effects = manager.gameObject.AddComponent<DifficultyEffectHandler>();
        effects.background = backgrounds;
        effects.fire = fires;
        effects.modesWithDifficulties = new List<GameObject> { cards[0], cards[1] };
    }

    /// <summary>
    /// The button sits at y = -2 with its label. The AdPlayer gets the Button it triggers from and
    /// the shared failure panel.
    /// </summary>
    static AdPlayer adButton(string name, Transform parent, string label, GameObject failReport, int functionality)
    {
        GameObject button = ui(name, parent, 0, -2);
        text("Label", button.transform, label);
        AdPlayer ad = button.AddComponent<AdPlayer>();
        ad.playBtn = button.AddComponent<Button>();
        ad.failReport = failReport;
        ad.functionality = functionality;
        return ad;
    }

    // Scene 2: the game, for all three modes.
    public void game()
    {
        // PlayerMovement.die reaches CameraShaker through Camera.main, so the main camera must
        // carry it. Host.show reads the triggers of this Animator.
        GameObject view = camera();
        view.AddComponent<Animator>();
        view.AddComponent<CameraShaker>();

        // GameManager, LevelManager and SceneChanger share one object, because PlayerMovement
        // reaches LevelManager through gameManager.GetComponent.
        GameObject managers = make("GameManager");
        GameManager game = managers.AddComponent<GameManager>();
        LevelManager levels = managers.AddComponent<LevelManager>();
        managers.AddComponent<SceneChanger>();

        // The player has a 0.3 trigger box, whose bounds PlayerMovement.insideField reads for
        // clamping.
        GameObject player = make("Player", null, 0, 0, "Player");
        player.AddComponent<Rigidbody2D>();
        box(player, .3f);
        // The Renderer with its Placeholder child is the player's last child, so Host.show reports
        // look "Placeholder" here.
        GameObject placeholder = make("Renderer", player.transform);
        placeholder.AddComponent<SpriteRenderer>();
        make("Placeholder", placeholder.transform);
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.speed = 3;
        movement.gameManager = game;

        GameObject infinity = make("InfinityMode");
        GameObject field = make("Field", infinity.transform, 0, 0, "Field");
        // The field is 7 by 11 tiles, 2.8 by 4.4 units, centred on the origin. Taking off the
        // player's 0.15 half-extent, unscaled, clamps x to ±1.25 and y to ±2.05.
        BoxCollider2D fieldBox = box(field, 7 * tile, 11 * tile);
        SpawnEnemies spawner = make("Spawner", infinity.transform).AddComponent<SpawnEnemies>();
        spawner.gameField = fieldBox;
        // One Collectible with a Glow child; being tagged, it is also what Host.show lists as a
        // collectible.
        GameObject collectible = make("Collectible", infinity.transform, 0, 0, "Collectible");
        box(collectible, .3f);
        make("Glow", collectible.transform).AddComponent<ParticleSystem>();
        GameObject grid = make("Grid");
        grid.AddComponent<SpriteRenderer>();
        // The Scaler is tagged "Scaler" and carries Autoscale.
        make("Scaler", null, 0, 0, "Scaler").AddComponent<Autoscale>();

        Transform c = ui("Canvas", null).transform;
        Text currency = text("Currency", c, "", 2.2f, 5);
        currency.gameObject.tag = "CurrencyLabel";
        box(currency.gameObject, 1, .5f);
        GameObject failReport = panel("FailReport", c, false);

        // The game-over panel starts hidden. Its DoubleWin ad button uses functionality 1 and
        // shares FailReport with the currency label's canvas.
        GameObject gameOver = panel("GameOver", c, false);
        Transform objects = ui("Objects", gameOver.transform).transform;
        text("LastScore_txt", objects, "", 0, 1);
        text("HighScore_txt", objects, "", 0, .5f);
        text("Amount", panel("CollectibleIcon", objects).transform, "");
        adButton("DoubleWin", objects, "Double the crystals", failReport, 1);
        gameOver.AddComponent<GameModeForAnalytics>();

        // The lost and completed panels start hidden. The completed panel has an empty Stars
        // holder and a Next button label.
        GameObject lost = panel("LevelLost", c, false);
        text("Message", lost.transform, "Level lost");
        GameObject completed = panel("LevelCompleted", c, false);
        Transform completedObjects = ui("Objects", completed.transform).transform;
        ui("Stars", completedObjects, 0, 1);
        text("Label", ui("Next_btn", completedObjects, 0, -1).transform, "Next");

        // The objectives board starts hidden at y = 4, and its Moves text starts at "0".
        GameObject board = ui("ObjectivesBoard", c, 0, 4, false);
        ((RectTransform)panel("Bg", board.transform).transform).sizeDelta = new Vector2(4, 1);
        Text moves = text("Moves", board.transform, "0", 0, -1);

        // The star prefabs are given in this order: empty first, full second.
        game.starPref = new[] { emptyStar, fullStar };
        game.playerRenderer = placeholder;
        game.player = player;
        game.spawner = spawner;
        game.gameField = fieldBox;
        game.collectible = collectible;
        game.grid = grid;
        game.gameOverText = gameOver;
        game.levelLost = lost;
        game.levelCompleted = completed;
        game.currency = currency;

        // LevelManager gets the board, the player, the InfinityMode holder and the moves text; the
        // field name inifnityModeObjects is kept as written.
        levels.objectivesBoard = board;
        levels.player = player;
        levels.inifnityModeObjects = infinity;
        levels.scoreText = moves;
    }
}
