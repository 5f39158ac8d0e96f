// Builds the "menu" scene in code: the kept singletons, the menu panels, shops, lucky spin,
// daily missions and the demo fight behind the menu, with their inspector values.
using System.Collections.Generic;
using UnityEngine;
using DailyMissionHayVaiLoz;
using TutorialThongMinhVaiLoz;

/// <summary>
/// Builds the menu scene, and it can run again on every menu load. On the first build only, it
/// makes the singletons that persist across scenes. Every label made with a language key is
/// recorded, in order, in two parallel static lists, and at the end those lists become the arrays
/// of MenuMultiLanguage. Build clears the lists first so that labels from an earlier build do not
/// linger. Several components are filled through Host.Fill after their children are created, and
/// the code reads their fields (sliders, the spin wheel, groupSpine, the claim label) only after
/// that call. The lucky spin and daily mission ticks hang on the menu buttons by their index in the
/// buttons list.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// Index i of langLabels pairs with index i of langKeys. Only Label calls with a non-null key
    /// add to the two lists.
    /// </summary>
    static List<UILabel> langLabels = new List<UILabel>();
    static List<string> langKeys = new List<string>();

    public static void Build()
    {
        // GameData.instance is checked so that reloading the menu does not build a second set of
        // persistent objects.
        if (GameData.instance == null)
            Keep();
        // Both lists are cleared before any label is made. Otherwise MenuMultiLanguage would get
        // the labels of a destroyed earlier build.
        langLabels.Clear();
        langKeys.Clear();
        Camera cam = Host.Add<Camera>(null, "Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 5, -10);
        cam.orthographicSize = 8;
        // The demo fighters' hits fade over slowTimeDuration.
        GameTimeManager time = Host.Add<GameTimeManager>(null, "GameTimeManager");
        Prefabs.Set(time, "fixedDeltaTime", 0.02f);
        Prefabs.Set(time, "slowTimeFactor", 0.2f);
        time.slowTimeDuration = 0.5f;

        // The UI lies away from the demo fight so that its colliders never meet the fighters.
        GameObject ui = Host.Child(null, "UI Root");
        ui.transform.position = new Vector3(0, 1000, 0);
        // The prefab holder is inactive, so world, level and mission row templates made under it
        // never run in place.
        GameObject prefabs = Host.Child(ui, "Prefabs");
        prefabs.SetActive(false);

        MenuUI m = Host.Add<MenuUI>(ui, "MenuUI");
        GameObject menu = m.menuPanel = Host.Child(m.gameObject, "menuPanel");
        m.currLevel = Label(menu, "currLevel");
        m.bestEndless = Label(menu, "bestEndless");
        var buttons = new List<UIWidget>();
        // Each key becomes a button named "btn" plus the key with a capital first letter, for
        // example "luckyspin" becomes "btnLuckyspin". The index in buttons follows this array's
        // order, so luckyspin is 5 and dailymissions is 6, which the spin and mission code below
        // relies on.
        foreach (string key in new[] { "selectlevels", "endless", "options", "shop", "heroes", "luckyspin", "dailymissions", "rate", "moregames", "ranking", "exit" })
            buttons.Add(Button(menu, null, key));
        // The play button is left out of buttons, so it gets no tutorial mask or tutorial widget.
        Button(menu, null, "play");

        GameObject daily = m.dailyBonusPanel = Panel(m.gameObject, "dailyBonusPanel", "dailybonus");
        // Day i+1 pays listDailyAmount[i], from 100 on day 1 to 500 on day 5. The amount array and
        // the five day items must stay the same length.
        m.listDailyAmount = new[] { 100, 200, 300, 400, 500 };
        m.listDailyItem = new DailyItem[5];
        for (int i = 0; i < 5; i++)
        {
            DailyItem d = m.listDailyItem[i] = Host.Add<DailyItem>(daily, "day" + (i + 1));
            d.lbAmount = Label(d.gameObject, "lbAmount");
            d.lbDay = Label(d.gameObject, "lbDay");
            d.mask = Host.Child(d.gameObject, "mask");
            // The "collected" stamp grows from zero in 0.3 s when played. It sits under each day's
            // mask.
            d.tscale = Tween<TweenScale>(d.mask, "collected", 0.3f);
            d.tscale.from = Vector3.zero;
            Label(d.tscale.gameObject, "lbCollected").text = "collected";
            Host.Fill(d);
        }
        m.collectButton = Button(daily, null, "collect").gameObject;

        GameObject levels = m.selectLevelsPanel = Panel(m.gameObject, "selectLevelsPanel", null);
        m.worldsPanel = Host.Child(levels, "worldsPanel");
        m.worldScrollView = Host.Add<UIScrollView>(m.worldsPanel, "worldScrollView");
        // The tutorial menu later gets this collider as its scroll view.
        BoxCollider scroll = m.worldScrollView.gameObject.AddComponent<BoxCollider>();
        m.gridWorlds = Host.Add<UIGrid>(m.worldScrollView.gameObject, "gridWorlds");
        // Worlds lie 400 apart in one row, and UICenterOnChild snaps the nearest one to the
        // middle.
        m.gridWorlds.cellWidth = 400;
        m.centerer = m.gridWorlds.gameObject.AddComponent<UICenterOnChild>();
        m.lbSelect = Label(m.worldsPanel, "lbSelect");
        m.levelsPanel = Host.Child(levels, "levelsPanel");
        m.lbWorldName = Label(m.levelsPanel, "lbWorldName");
        m.gridLevels = Host.Add<UIGrid>(m.levelsPanel, "gridLevels");
        // Levels fill 150 by 150 cells, with 5 to a row.
        m.gridLevels.cellWidth = m.gridLevels.cellHeight = 150;
        m.gridLevels.maxPerLine = 5;
        Button(levels, null, "back");

        WorldItem world = m.worldItemPrefab = Host.Add<WorldItem>(prefabs, "WorldItem");
        world.lbName = Label(world.gameObject, "lbName");
        world.lbStar = Label(world.gameObject, "lbStar");
        world.locker = Host.Child(world.gameObject, "locker");
        world.lbprice = Label(world.locker, "lbprice");
        world.lbfreetryworld = Label(world.locker, "lbfreetryworld");
        // Host.Fill returns the item, which lets the world's dragger be pointed at the world
        // scroll view in the same statement.
        Host.Fill(world).dragger.scrollView = m.worldScrollView;
        LevelItem level = m.levelItemPrefab = Host.Fill(Host.Add<LevelItem>(prefabs, "LevelItem"));
        level.stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
            Label(level.stars[i] = Host.Child(level.gameObject, "star" + (i + 1)), "lbStar").text = "*";
        Label(level.locker, "lbLocked").text = "locked";

        GameObject options = m.optionsPanel = Panel(m.gameObject, "optionsPanel", "options");
        foreach (string key in new[] { "sound", "music", "particles", "language", "control" })
            Label(options, key, key);
        m.mVisual = Visual();
        Host.Fill(m, options);
        // The sliders are read here, after Host.Fill(m, options), so the listeners must stay below
        // that call.
        m.slideSound.onChange.AddListener(m.UpdateSound);
        m.slideMusic.onChange.AddListener(m.UpdateMusic);

        ShopAllUI shop = Host.Add<ShopAllUI>(ui, "ShopAllUI");
        CoinUI coin = shop.coinUI = Host.Add<CoinUI>(shop.gameObject, "CoinUI");
        CoinShowUI coinShow = coin.coinShow = Host.Add<CoinShowUI>(coin.gameObject, "coinShow");
        // The coin icon rocks between -15 and +15 degrees in 0.3 s, and it starts stopped.
        coinShow.twCoin = Tween<TweenRotation>(coinShow.gameObject, "coinIcon", 0.3f);
        coinShow.twCoin.from = new Vector3(0, 0, -15);
        coinShow.twCoin.to = new Vector3(0, 0, 15);
        Host.Fill(coinShow);
        UISprite coinButton = Button(coin.gameObject, "coinButton");
        // Button always adds a BoxCollider, so GetComponent here finds the collider that Button
        // just made.
        coin.coinButton = coinButton.GetComponent<BoxCollider>();
        // The three widgets are the coin label, the coin button and a sprite added on the rotating
        // icon.
        coin.widgets = new UIWidget[] { coinShow.lbCoin, coinButton, coinShow.twCoin.gameObject.AddComponent<UISprite>() };

        ShopBoosterUI booster = shop.boosterUI = Host.Add<ShopBoosterUI>(shop.gameObject, "ShopBoosterUI");
        booster.shopBooster = Panel(booster.gameObject, "shopBooster", "shop");
        Host.BoosterRows(booster);
        Host.Fill(booster, booster.shopBooster);

        SaleOffUI sale = shop.saleOffUI = Host.Add<SaleOffUI>(shop.gameObject, "SaleOffUI");
        sale.panel = Panel(sale.gameObject, "panel", null);
        // The collider on the panel itself catches taps that land outside its buttons.
        sale.maskBox = sale.panel.AddComponent<BoxCollider>();
        sale.buttonInapp = Button(sale.panel, "buttonInapp").gameObject;
        sale.lbInapp = Label(sale.buttonInapp, "lbInapp");
        sale.lbOldPrice = Label(sale.buttonInapp, "lbOldPrice");
        sale.lbPercent = Label(sale.buttonInapp, "lbPercent");
        sale.buttonVideo = Button(sale.panel, "buttonVideo").gameObject;
        sale.lbVideo = Label(sale.buttonVideo, "lbVideo");
        Host.Fill(sale, sale.panel);
        // groupSpine exists only after Host.Fill(sale, sale.panel), and eight hero children are
        // placed under it.
        for (int i = 0; i < 8; i++)
            Host.Child(sale.groupSpine.gameObject, "hero" + i);

        LuckySpinUI spin = Host.Add<LuckySpinUI>(ui, "LuckySpinUI");
        // Index 5 is the luckyspin button, so the spin's tick and timer hang on that menu button.
        GameObject spinButton = buttons[5].gameObject;
        spin.tickicon = Tick(spinButton);
        spin.groupTimer = Host.Child(spinButton, "groupTimer");
        spin.lbTimeLeft = Label(spinButton, "lbTimeLeft");
        spin.popupPanel = Host.Child(spin.gameObject, "popupPanel");
        Label(spin.popupPanel, "lbPopup", "spinfreeready");
        spin.popupPanel.SetActive(false);
        spin.panel = Panel(spin.gameObject, "panel", "luckyspin");
        spin.groupPayToSpin = Host.Child(spin.panel, "groupPayToSpin");
        spin.spinPrice = 200;
        // The price text is built from spinPrice, so the label follows that value.
        Label(spin.groupPayToSpin, "lbPrice").text = "[b]" + spin.spinPrice;
        spin.groupFreeSpin = Host.Child(spin.panel, "groupFreeSpin");
        Host.Fill(spin, spin.panel);
        spin.slots = new SpinSlot[8];
        // nums, rates and types are parallel arrays: slot i pays nums[i] of types[i], with win
        // weight rates[i]. For example, slot 4 is 500 coins at weight 5.
        int[] nums = { 100, 1, 200, 1, 500, 1, 1, 1 };
        int[] rates = { 25, 15, 15, 15, 5, 10, 10, 4 };
        SLOT_TYPE[] types = { SLOT_TYPE.COIN, SLOT_TYPE.HEALTH, SLOT_TYPE.COIN, SLOT_TYPE.SHIELD, SLOT_TYPE.COIN, SLOT_TYPE.BUFF, SLOT_TYPE.WEAPON, SLOT_TYPE.ALLBOOSTER };
        for (int i = 0; i < 8; i++)
        {
            // Slots sit round the wheel, every 45 degrees, slot 0 under the pointer.
            SpinSlot s = spin.slots[i] = new SpinSlot { sType = types[i], num = nums[i], winrate = rates[i] };
            s.transfrom = Host.Child(spin.wheel.gameObject, "slot" + i).transform;
            // Rotating up by -45 times i degrees places slots clockwise on a radius of 150. Slot 0
            // sits at (0, 150) and slot 2 at (150, 0).
            s.transfrom.localPosition = Quaternion.Euler(0, 0, -45 * i) * Vector3.up * 150;
            s.lightUp = Host.Child(s.transfrom.gameObject, "lightUp");
            Label(s.lightUp, "lbWon").text = "won";
            s.lightUp.SetActive(false);
            // The slot shows its own ToString, and lightUp marks it once it is won.
            Label(s.transfrom.gameObject, "lbSlot").text = s.ToString();
        }

        DailyMissionPanel missions = Host.Add<DailyMissionPanel>(ui, "DailyMissionPanel");
        // Index 6 is the dailymissions button.
        missions.tickicon = Tick(buttons[6].gameObject);
        missions.panel = Panel(missions.gameObject, "panel", "dailymissions");
        missions.scview = Host.Add<UIScrollView>(missions.panel, "scview");
        missions.scview.movement = UIScrollView.Movement.Vertical;
        missions.grd = Host.Add<UIGrid>(missions.scview.gameObject, "grd");
        missions.grd.arrangement = UIGrid.Arrangement.Vertical;
        missions.grd.cellHeight = 100;
        DailyMissionItem row = missions.dailymissionitemprefab = Host.Add<DailyMissionItem>(prefabs, "DailyMissionItem");
        Host.Fill(row);
        row.claimCol = Button(row.gameObject, "claim").GetComponent<BoxCollider>();
        // The claim label moves under the claim button and keeps its local offsets, so the label
        // and the collider travel together.
        row.lbClaim.transform.SetParent(row.claimCol.transform, false);
        Button(missions.panel, null, "back");

        TutorialMenu tut = Host.Add<TutorialMenu>(ui, "TutorialMenu");
        // tutWidget and masks line up by index with the eleven menu buttons. Each button gets a
        // hidden "mask" child.
        tut.tutWidget = buttons.ToArray();
        tut.masks = buttons.ConvertAll(b => Host.Child(b.gameObject, "mask")).ToArray();
        foreach (GameObject mask in tut.masks)
            mask.SetActive(false);
        tut.scrview = scroll;

        // This comes last so that the arrays hold every keyed label made above.
        m.mmLang = Host.Add<MenuMultiLanguage>(ui, "MenuMultiLanguage");
        m.mmLang.labels = langLabels.ToArray();
        m.mmLang.keys = langKeys.ToArray();
    }

    // GameData, GameMusicPlayer and GameParticlesManager, kept across scenes (made once).
    static void Keep()
    {
        Host.Add<GameData>(null, "GameData");
        GameMusicPlayer music = Host.Add<GameMusicPlayer>(null, "GameMusicPlayer");
        // There are two sources, one for music and one for sound effects, on the same object.
        music.musicSource = music.gameObject.AddComponent<AudioSource>();
        music.soundSource = music.gameObject.AddComponent<AudioSource>();
        music.musicClips = new[] { Clip("menu"), Clip("fight") };
        music.notEnoughMoneyClip = Clip("notenoughmoney");
        music.spinRewardClip = Clip("spinreward");
        music.dailyBonusClip = Clip("dailybonus");
        music.unlockClip = Clip("unlock");
        music.buyBoosterClip = Clip("buybooster");
        music.dragClip = Clip("drag");
        GameParticlesManager particles = Host.Add<GameParticlesManager>(null, "GameParticlesManager");
        // Only the particle manager is marked here to survive scene loads.
        Object.DontDestroyOnLoad(particles.gameObject);
        GameObject holder = Host.Child(particles.gameObject, "Prefabs");
        // The particle templates sit under an inactive holder, so they do not show until used.
        holder.SetActive(false);
        particles.runParticle = Particle(holder, "runParticle");
        particles.jumpParticle = Particle(holder, "jumpParticle");
        particles.hitParticle = Particle(holder, "hitParticle");
    }

    // The demo fight behind the menu: backgrounds with their grounds and two fighters.
    static GameObject Visual()
    {
        VisualMenu v = Host.Add<VisualMenu>(null, "VisualMenu");
        v.gameObject.SetActive(false);
        v.nenSprite = Host.Add<UI2DSprite>(v.gameObject, "nenSprite");
        v.sprNen = new Sprite[3];
        v.visualGroundGroup = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            v.sprNen[i] = Sprite(i);
            // A floor (top at 0) between two walls that keep the fight in view.
            GameObject g = v.visualGroundGroup[i] = Prefabs.Ground(v.gameObject, "ground" + i, new Vector3(0, -0.5f, 0), new Vector3(40, 1, 2));
            // The walls are 20 high and centred at y 10, so they rise from the floor at 0 to 20.
            // They stand at x -12 and x 12 on a floor 40 wide.
            Prefabs.Ground(g, "wallL", new Vector3(-12, 10, 0), new Vector3(1, 20, 2));
            Prefabs.Ground(g, "wallR", new Vector3(12, 10, 0), new Vector3(1, 20, 2));
        }
        // The two fighters start 6 apart, at x -3 and x 3, inside the walls.
        v.stick1 = Fighter(v.gameObject, -3);
        v.stick2 = Fighter(v.gameObject, 3);
        return v.gameObject;
    }

    static Stickman Fighter(GameObject parent, float x)
    {
        GameObject go = Prefabs.Stickman();
        // The local transform is kept while parenting, and then the world position is set to (x,
        // 2.5), above the floor top at 0.
        go.transform.SetParent(parent.transform, false);
        go.transform.position = new Vector3(x, 2.5f, 0);
        Stickman s = go.GetComponent<Stickman>();
        s.isBot = true;
        return s;
    }

    static GameObject Tick(GameObject button)
    {
        // The tick is named after its button, for example "btnLuckyspinTick", and shows "!".
        GameObject t = Host.Child(button, button.name + "Tick");
        Label(t, "lbTick").text = "!";
        return t;
    }

    /// <summary>
    /// Labels with a key join the translation lists. Labels without one are left as made, with
    /// empty text unless the caller sets it.
    /// </summary>
    static UILabel Label(GameObject parent, string name, string key = null)
    {
        UILabel l = Host.Add<UILabel>(parent, name);
        if (key != null)
        {
            langLabels.Add(l);
            langKeys.Add(key);
        }
        return l;
    }

    // A tappable sprite (UI layer, with its collider) and, for a language key, its label.
    static UISprite Button(GameObject parent, string name, string key = null)
    {
        // With a key, the name comes from the key and the name argument is ignored. Without one,
        // the given name is used and no label is added.
        UISprite s = Host.Add<UISprite>(parent, key != null ? "btn" + char.ToUpper(key[0]) + key.Substring(1) : name);
        s.gameObject.layer = 5;
        s.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        if (key != null)
            Label(s.gameObject, "lb", key);
        return s;
    }

    // A hidden panel with its title label.
    static GameObject Panel(GameObject parent, string name, string title)
    {
        // Unlike the gameplay Panel, this one deactivates first and then adds the title, which
        // registers the title's language key.
        GameObject p = Host.Child(parent, name);
        p.SetActive(false);
        if (title != null)
            Label(p, "lbTitle", title);
        return p;
    }

    // A stopped tween on a new child, played by the code that owns it.
    static T Tween<T>(GameObject parent, string name, float duration) where T : UITweener
    {
        T t = Host.Add<T>(parent, name);
        t.duration = duration;
        // The tween is disabled so it does not play on creation.
        t.enabled = false;
        return t;
    }

    static GameObject Particle(GameObject holder, string name)
    {
        GameObject p = Host.Child(holder, name);
        p.AddComponent<SpriteRenderer>();
        return p;
    }

    static AudioClip Clip(string name)
    {
        // Each clip is one second of mono, 44100 samples at 44100 Hz, and it is not streamed.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    static Sprite Sprite(int i)
    {
        // The background sprites are named nen0 to nen2 and carry no texture.
        return new Sprite { name = "nen" + i };
    }
}
