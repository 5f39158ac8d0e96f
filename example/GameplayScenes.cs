// Builds the "gameplay" and "tutorial" scenes in code: camera, time manager, the prefabs the
// controller spawns, the on-screen sticks and buttons, the HUD, the shop and (tutorial) its panels.
using UnityEngine;
using UnityEngine.UI;
using mycamshake;
using TutorialThongMinhVaiLoz;

/// <summary>
/// Builds the gameplay and tutorial scenes object by object, and both go through Common. Common
/// makes the camera, the time manager, the inactive prefab holder, the canvas sticks and buttons,
/// the HUD and the shop, and it returns the UI root. Each Build method then adds its own panels
/// under that root. Common fills the static prefabs field and wires gc.controller and gc.ingameUI,
/// so every line that reads those must run after Common returns. BuildTutorial passes its
/// TutorialController as the GameplayController, so the tutorial gets the same controller, HUD and
/// shop as the endless game.
/// </summary>
public static class GameplayScenes
{
    // The inactive holder of the scene's prefabs.
    static GameObject prefabs;

    public static void BuildGameplay()
    {
        GameplayController gc = Host.Add<GameplayController>(null, "GameplayController");
        GameObject ui = Common(gc);
        // This relies on Common having just set the prefabs field.
        gc.mapPoolPrefab = Prefabs.Maps(prefabs);
        // The continue panel starts hidden, as Panel leaves it. Its three buttons only carry
        // captions, and their names are the method names they stand for.
        PanelContinueEndless pc = gc.panelContinue = Host.Add<PanelContinueEndless>(ui, "PanelContinueEndless");
        pc.panel = Panel(ui, "continuePanel", "Continue?");
        pc.lbTime = Label(pc.panel, "lbTime", "00:10");
        Button(pc.panel, "btnRespawnWithCoin", "500");
        Button(pc.panel, "btnRespawnWithVideo", "Video");
        Button(pc.panel, "btnForceHide", "No thanks");
    }

    public static void BuildTutorial()
    {
        TutorialController t = Host.Add<TutorialController>(null, "TutorialController");
        GameObject ui = Common(t);
        // The tutorial map is built from the controller itself rather than from the prefab holder.
        t.MapTutorial = Prefabs.TutorialMap(t);
        // t.controller only exists because Common assigned gc.controller on this same object, so
        // these two lines cannot move above Common.
        t.leftJoystick = t.controller.movementJoystick.gameObject;
        t.rightJoyStick = t.controller.attackJoystick.gameObject;
        // The hint circling over the attack stick while stage 1 asks for it.
        t.rightstick = Host.Child(t.rightJoyStick, "rightstick");
        // The tween starts disabled, so the hint does not move until the tutorial enables it.
        t.rightstick.AddComponent<TweenPosition>().enabled = false;
        t.rightstick.AddComponent<MoveRepeat>().side = 1;
        t.rightstick.SetActive(false);

        t.preTut = Panel(ui, "preTut", null);
        t.lbtitle1 = Label(t.preTut, "lbtitle1");
        t.lbtut1 = Label(t.preTut, "lbtut1");
        // Button gets null text here, so it adds no "lb" caption, and the only label under
        // btnStartTutorial is lbstart.
        t.lbstart = Label(Button(t.preTut, "btnStartTutorial", null), "lbstart");

        t.postTut = Panel(ui, "postTut", null);
        t.lbtitle2 = Label(t.postTut, "lbtitle2");
        t.lbtut2 = Label(t.postTut, "lbtut2");
        t.continuebutton = Button(t.postTut, "btnContinue", null);
        t.lbcontinue = Label(t.continuebutton, "lbcontinue");
        t.tomenubutton = Button(t.postTut, "btnBackToMenu", "Menu");

        GameObject p = t.playingTut = Panel(ui, "playingTut", null);
        t.lbStage = Label(p, "lbStage");
        // Pop gives both stage prompts a stopped scale tween, which the tutorial plays when it
        // shows each prompt.
        Pop(t.lbStage);
        t.lbfinal = Label(p, "lbfinal");
        Pop(t.lbfinal);
        t.stage1 = Host.Child(p, "stage1");
        t.lbMoveLeft = Label(t.stage1, "lbMoveLeft");
        t.stage2 = Host.Child(p, "stage2");
        t.lbAttackRight = Label(t.stage2, "lbAttackRight");
        t.lbright = Label(t.stage2, "lbright");
        t.stage3 = Host.Child(p, "stage3");
        t.lbDropWeapon = Label(t.stage3, "lbDropWeapon");
        // Each movement step shows its prompt and a pointer sweeping the stick that way.
        t.groupMoveRight = Group(p, "groupMoveRight", out t.lbswright, 80, 0);
        t.groupMoveLeft = Group(p, "groupMoveLeft", out t.lbswleft, -80, 0);
        t.groupJump = Group(p, "groupJump", out t.lbswup, 0, 80);
        t.groupCrounch = Group(p, "groupCrounch", out t.lbswdown, 0, -80);
        // Booster slots (hidden while their count is 0), and the buttons shown one by one in stage 2:
        // in the game each calls Controller.Heal (Shield, Kill, WeaponPickup), then DeFreezePlayers.
        t.healBooster = Label(Host.Child(p, "slotHeal"), "lbCount");
        t.shieldBooster = Label(Host.Child(p, "slotShield"), "lbCount");
        t.killBooster = Label(Host.Child(p, "slotKill"), "lbCount");
        t.weaponBooster = Label(Host.Child(p, "slotWeapon"), "lbCount");
        // Each assignment inside the call stores the button and also makes it the label's parent,
        // so for example lbbheal sits under healb.
        t.lbbheal = Label(t.healb = Button(p, "healb", null), "lbbheal");
        t.lbbshield = Label(t.shieldb = Button(p, "shieldb", null), "lbbshield");
        t.lbbbuff = Label(t.buffb = Button(p, "buffb", null), "lbbbuff");
        t.lbbweap = Label(t.weaponb = Button(p, "weaponb", null), "lbbweap");
        // The buttons stay hidden until stage 2 shows them one at a time.
        foreach (GameObject b in new[] { t.healb, t.shieldb, t.buffb, t.weaponb })
            b.SetActive(false);
        // This runs only after every panel and label above exists under p. The touch-attack sprite
        // is added only after this call.
        Host.Fill(t, p);
        t.touchAttackObject.AddComponent<UISprite>();
        // The tutorial keeps its own booster slots and always shows the movement stick.
        t.ingameUI.gameObject.SetActive(false);
        t.controller.buttonGroup.SetActive(false);
    }

    // What both scenes share; returns the UI root.
    static GameObject Common(GameplayController gc)
    {
        // With orthographicSize 8 and y 2, the camera sees world y from -6 to 10. That is why the
        // UI root at y 1000 stays out of view of the fight.
        Camera cam = Host.Add<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        cam.orthographicSize = 8;
        cam.transform.position = new Vector3(0, 2, -10);
        gc.camFollow = cam.gameObject.AddComponent<CameraFollow>();
        cam.gameObject.AddComponent<CameraShake>();

        GameTimeManager time = Host.Add<GameTimeManager>(null, "GameTimeManager");
        // These two values are set by field name through Prefabs.Set. slowTimeDuration is assigned
        // directly.
        Prefabs.Set(time, "fixedDeltaTime", 0.02f);
        Prefabs.Set(time, "slowTimeFactor", 0.2f);
        time.slowTimeDuration = 0.5f;

        prefabs = Host.Child(null, "Prefabs");
        // The holder is deactivated before any prefab is parented to it, so the stickman and the
        // other prefabs never run as live objects in the scene.
        prefabs.SetActive(false);
        GameObject stick = Prefabs.Stickman();
        // Passing false keeps the stickman's local position and scale when it moves under the
        // holder.
        stick.transform.SetParent(prefabs.transform, false);
        gc.stickmanPrefab = stick.GetComponent<Stickman>();
        gc.weaponPrefabs = Prefabs.Weapons(prefabs);
        gc.greatWeaponPool = gc.gameObject.AddComponent<GreatWeaponPool>();
        // Only weapon IDs 0 to 2 go into the great weapon pool.
        gc.greatWeaponPool.weaponIDs = new[] { 0, 1, 2 };
        gc.supplyBoxPrefab = Prefabs.Supply(prefabs);
        gc.flyingTextPrefab = Prefabs.FlyingText(prefabs);

        // The sticks sit on a screen-space canvas: their positions are screen pixels.
        GameObject canvas = Host.Child(null, "Canvas");
        Controller c = gc.controller = Host.Add<Controller>(canvas, "Controller");
        // Both sticks sit at y 200 with radius 80. The move stick is at x 200 and the attack stick
        // at x 1080.
        c.movementJoystick = Stick(canvas, "MoveStick", 200);
        c.attackJoystick = Stick(canvas, "AttackStick", 1080);
        c.touchAttackPad = Host.Add<TouchToAttack>(canvas, "TouchAttackPad").gameObject;
        c.touchAttackPad.AddComponent<Image>();
        c.buttonGroup = Host.Child(canvas, "ButtonGroup");
        // The direction stick shares the move stick's spot at (200, 200), but it lives under
        // buttonGroup. The tutorial hides buttonGroup as a whole.
        Canvas2DirectionJoystick dir = c.directionJoystick = Host.Add<Canvas2DirectionJoystick>(c.buttonGroup, "DirectionStick");
        dir.transform.localPosition = new Vector3(200, 200, 0);
        dir.joyBackground = dir.gameObject.AddComponent<Image>();
        dir.joyButton = Host.Add<Image>(dir.gameObject, "knob");
        dir.length = 80;
        Button(c.buttonGroup, "btnJump", "Jump");
        Button(c.buttonGroup, "btnCrounchDown", "Down");

        GameObject ui = Host.Child(null, "UI Root");
        // This lifts the whole HUD and shop far above the camera's view of the gameplay world.
        ui.transform.position = new Vector3(0, 1000, 0);
        // One IngameUIController is shared by the controller and the game controller, so both
        // reach the same booster counts and panels.
        IngameUIController hud = c.ingameUI = gc.ingameUI = Host.Add<IngameUIController>(ui, "IngameUI");
        GameObject h = hud.gameObject;
        hud.healBooster = Label(Button(h, "btnHeal", null), "lbCount");
        hud.shieldBooster = Label(Button(h, "btnShield", null), "lbCount");
        // The kill button's count feeds buffBooster.
        hud.buffBooster = Label(Button(h, "btnKill", null), "lbCount");
        hud.weaponBooster = Label(Button(h, "btnWeaponPickup", null), "lbCount");
        Button(h, "btnPauseGame", "||");
        hud.lbTime = Label(h, "lbTime");
        hud.lbCount = Label(h, "lbCount");
        // The countdown label starts hidden.
        hud.lbCount.gameObject.SetActive(false);
        hud.pausePanel = Panel(h, "pausePanel", "Paused");
        Button(hud.pausePanel, "btnResumeGame", "Resume");
        Button(hud.pausePanel, "btnBackToMenu", "Menu");
        hud.winPanel = Panel(h, "winPanel", "Victory");
        hud.stars = new GameObject[3];
        // This makes star1 to star3 under the win panel, each with a "*" label. hud.stars keeps
        // them in order, index 0 for star1.
        for (int i = 0; i < 3; i++)
            Label(hud.stars[i] = Host.Child(hud.winPanel, "star" + (i + 1)), "lbStar", "*");
        Button(hud.winPanel, "btnBackToMenu", "Menu");
        hud.losePanel = Panel(h, "losePanel", "Defeat");
        hud.lbLoseInfo = Label(hud.losePanel, "lbLoseInfo");
        Button(hud.losePanel, "btnBackToMenu", "Menu");

        ShopAllUI shop = Host.Add<ShopAllUI>(ui, "ShopAllUI");
        CoinUI coin = shop.coinUI = Host.Add<CoinUI>(shop.gameObject, "CoinUI");
        CoinShowUI coinShow = coin.coinShow = Host.Add<CoinShowUI>(coin.gameObject, "coinShow");
        coinShow.lbCoin = Label(coinShow.gameObject, "lbCoin");
        // The coin icon rocks between -15 and +15 degrees in 0.3 s, and it stays stopped until
        // enabled.
        coinShow.twCoin = Host.Add<TweenRotation>(coinShow.gameObject, "coinIcon");
        coinShow.twCoin.from = new Vector3(0, 0, -15);
        coinShow.twCoin.to = new Vector3(0, 0, 15);
        coinShow.twCoin.duration = 0.3f;
        coinShow.twCoin.enabled = false;
        // The coin area is tapped through this trigger collider, which sits on the CoinUI object
        // itself.
        coin.coinButton = coin.gameObject.AddComponent<BoxCollider>();
        coin.coinButton.isTrigger = true;
        // Here only the coin label is listed, unlike the menu, which also lists the button and the
        // icon.
        coin.widgets = new UIWidget[] { coinShow.lbCoin };
        // The booster shop the supply box opens for free; its back button closes it.
        ShopBoosterUI booster = shop.boosterUI = Host.Add<ShopBoosterUI>(shop.gameObject, "ShopBoosterUI");
        booster.shopBooster = Panel(booster.gameObject, "shopBooster", "Boosters");
        Host.BoosterRows(booster);
        booster.lbDesc = Label(booster.shopBooster, "lbDesc");
        // The back button carries no caption of its own. Its text is the separate lbBack label.
        booster.lbBack = Label(Button(booster.shopBooster, "btnCloseFreeBoosterPanel", null), "lbBack");
        return ui;
    }

    static CanvasCustomJoyStick Stick(GameObject canvas, string name, float x)
    {
        // The stick's position is local to the canvas, so x and the fixed y of 200 are in screen
        // pixels. Its background image sits on the stick object and its knob on a child.
        CanvasCustomJoyStick s = Host.Add<CanvasCustomJoyStick>(canvas, name);
        s.transform.localPosition = new Vector3(x, 200, 0);
        s.joyBackground = s.gameObject.AddComponent<Image>();
        s.joyButton = Host.Add<Image>(s.gameObject, "knob");
        s.radius = 80;
        return s;
    }

    /// <summary>
    /// text defaults to an empty string, so labels created without text show nothing until the game
    /// sets them.
    /// </summary>
    static UILabel Label(GameObject parent, string name, string text = "")
    {
        UILabel l = Host.Add<UILabel>(parent, name);
        l.text = text;
        return l;
    }

    // A button named after the method it calls, with a caption when text is given.
    static GameObject Button(GameObject parent, string name, string text)
    {
        // Only the sprite is made here, with no collider. A non-null text adds a child caption
        // label named "lb".
        GameObject b = Host.Add<UISprite>(parent, name).gameObject;
        if (text != null)
            Label(b, "lb", text);
        return b;
    }

    /// <summary>
    /// The title label is added first, and then the panel is deactivated, so its children start
    /// hidden with it.
    /// </summary>
    static GameObject Panel(GameObject parent, string name, string title)
    {
        GameObject p = Host.Child(parent, name);
        if (title != null)
            Label(p, "lbTitle", title);
        p.SetActive(false);
        return p;
    }

    // The tutorial prompt's pop-in.
    static void Pop(UILabel l)
    {
        // No "to" is set here, so the label scales from 1.5 times its size to the tween's own "to"
        // value. It stays stopped until enabled.
        TweenScale ts = l.gameObject.AddComponent<TweenScale>();
        ts.from = new Vector3(1.5f, 1.5f, 1);
        ts.duration = 0.3f;
        ts.enabled = false;
    }

    /// <summary>
    /// This returns the hidden group and hands its empty prompt label back through label. dx and dy
    /// are the pointer hand's travel from (200, 200).
    /// </summary>
    static GameObject Group(GameObject parent, string name, out UILabel label, float dx, float dy)
    {
        GameObject g = Host.Child(parent, name);
        label = Label(g, "lb");
        TutorialPointer tp = Host.Add<TutorialPointer>(g, "pointer");
        tp.starter = Host.Add<TweenPosition>(tp.gameObject, "hand");
        tp.starter.from = new Vector3(200, 200, 0);
        tp.starter.to = new Vector3(200 + dx, 200 + dy, 0);
        tp.starter.enabled = false;
        // The particle child starts hidden. The pointer waits 0.5 s, through delay.
        tp.paticle = Host.Child(tp.gameObject, "paticle");
        tp.paticle.SetActive(false);
        tp.delay = 0.5f;
        g.SetActive(false);
        return g;
    }
}
