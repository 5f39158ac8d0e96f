// The prefabs the scenes instantiate, built in code with their inspector values: the stickman
// ragdoll, the weapons, the map layouts with their hazards, the supply box and the flying coin text.
using System.Collections.Generic;
using System.Reflection;
using TutorialThongMinhVaiLoz;
using UnityEngine;

public static class Prefabs
{
    public const int GroundLayer = 8, StickmanLayer = 9, WeaponLayer = 10;

    // A private [SerializeField] value, set as the inspector would.
    public static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    static GameObject At(GameObject parent, string name, float x, float y, bool active = true)
    {
        GameObject go = Host.Child(parent, name);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static BoxCollider Box(GameObject go, float cy, float w, float h, bool trigger = false)
    {
        BoxCollider b = go.AddComponent<BoxCollider>();
        b.center = new Vector3(0, cy, 0);
        b.size = new Vector3(w, h, 1);
        b.isTrigger = trigger;
        return b;
    }

    // A sprite shown above or on the fighter (markers, effects, costumes).
    static GameObject Art(GameObject parent, string name, float x, float y, bool active = true)
    {
        GameObject go = At(parent, name, x, y, active);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // One body segment: its own rigidbody (moving with the hip; the hip weighs 10, every other part
    // 3: about 43 in all), box, sprite and StickmanPart.
    static StickmanPart Part(GameObject go, float cy, float w, float h, List<Rigidbody> rigs, bool canHit = false, bool canGetHit = false)
    {
        go.tag = "Stickman";
        go.layer = StickmanLayer;
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.mass = rigs.Count == 0 ? 10f : 3f;
        rigs.Add(rb);
        Box(go, cy, w, h);
        StickmanPart sp = go.AddComponent<StickmanPart>();
        sp.canHit = canHit;
        sp.canGetHit = canGetHit;
        Set(sp, "sprRend", new[] { go.AddComponent<SpriteRenderer>() });
        return sp;
    }

    // A limb hanging from (x, y) with a striking end part whose box reaches endReach past it; its
    // AimTarget turns it about the joint.
    static AimTarget Limb(GameObject parent, string name, float x, float y, float length, string endName, float endAt,
        float endReach, List<Rigidbody> rigs, out StickmanPart end, out HingeJoint endJoint)
    {
        GameObject limb = At(parent, name, x, y);
        Part(limb, -length / 2, 0.25f, length, rigs);
        GameObject e = At(limb, endName, 0, -endAt);
        end = Part(e, -endReach / 2, 0.4f, 0.4f + endReach, rigs, true);
        endJoint = e.AddComponent<HingeJoint>();
        endJoint.connectedBody = limb.GetComponent<Rigidbody>();
        endJoint.useLimits = true;
        HingeJoint joint = limb.AddComponent<HingeJoint>();
        joint.connectedBody = parent.GetComponent<Rigidbody>();
        joint.useLimits = true;
        AimTarget aim = limb.AddComponent<AimTarget>();
        aim.rigidbody = limb.GetComponent<Rigidbody>();
        aim.startPosition = limb.transform;
        aim.endPosition = e.transform;
        return aim;
    }

    static HeroShooter Shooter(GameObject hand, string name, int damage, float range)
    {
        HeroShooter h = At(hand, name, 0, 0).AddComponent<HeroShooter>();
        h.damage = damage;
        h.range = range;
        return h;
    }

    static AudioClip Clip(string name)
    {
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    // The ragdoll: the hip is the root (the free body, 2 above the ground on its legs); torso, neck,
    // head, arms with hands and legs with knees follow it. Only the torso takes damage, so that a punch
    // hits once (its box wraps the hip, whose hits push the body back; the other parts push only).
    // Returns a new active root object.
    public static GameObject Stickman()
    {
        GameObject root = new GameObject("Stickman");
        var rigs = new List<Rigidbody>();
        Part(root, 0, 0.6f, 0.6f, rigs);
        GameObject torso = At(root, "Torso", 0, 1.1f);
        Part(torso, -0.3f, 1.2f, 2.2f, rigs, false, true);
        GameObject neck = At(torso, "Neck", 0, 0.95f);
        Part(neck, 0, 0.3f, 0.3f, rigs);
        GameObject head = At(neck, "Head", 0, 0.65f);
        Part(head, 0, 0.8f, 0.8f, rigs);
        StickmanPart handL, handR, kneeL, kneeR;
        HingeJoint elbowL, elbowR, jKneeL, jKneeR;
        AimTarget armL = Limb(torso, "ArmL", 0, 0.8f, 3.4f, "HandL", 3.4f, 1.2f, rigs, out handL, out elbowL);
        AimTarget armR = Limb(torso, "ArmR", 0, 0.8f, 3.4f, "HandR", 3.4f, 1.2f, rigs, out handR, out elbowR);
        AimTarget legL = Limb(root, "LegL", -0.15f, -0.2f, 1.8f, "KneeL", 1.6f, 0, rigs, out kneeL, out jKneeL);
        AimTarget legR = Limb(root, "LegR", 0.15f, -0.2f, 1.8f, "KneeR", 1.6f, 0, rigs, out kneeR, out jKneeR);
        foreach (AimTarget leg in new[] { legL, legR })
        {
            PartAnimation pa = leg.gameObject.AddComponent<PartAnimation>();
            pa.swing = new Vector3(0.2f, 0, 0);
            pa.phase = leg == legL ? 0 : Mathf.PI;
        }

        WeaponHolder holder = handR.gameObject.AddComponent<WeaponHolder>();
        holder.holdTransform = handR.transform;

        global::Stickman s = root.AddComponent<global::Stickman>();
        s.Holder = holder;
        s.Grabber = root.AddComponent<Grabber>();
        s.hip = root.transform;
        s.torso = torso.transform;
        s.head = head.transform;
        s.groundLayerMask = 1 << GroundLayer;
        s.costumepack = Art(torso, "costumepack", 0, 0);
        s.costumehero = Art(torso, "costumehero", 0, 0);
        s.dai = Art(head, "dai", 0, 1.2f).transform;
        s.stickngu = Art(head, "stickngu", 0.6f, 1, false);
        s.stickthuoc = Art(head, "stickthuoc", 0.6f, 1, false);
        s.stickchamthan = Art(head, "stickchamthan", 0, 1, false);
        s.x2Effect = Art(handL.gameObject, "x2Effect", 0, 0, false);
        s.x2Effect1 = Art(handR.gameObject, "x2Effect1", 0, 0, false);
        s.shieldEffect = Art(torso, "shieldEffect", 0, 0, false);
        s.spiderL = Shooter(handL.gameObject, "spiderL", 10, 15);
        s.spiderR = Shooter(handR.gameObject, "spiderR", 10, 15);
        s.ironmanL = Shooter(handL.gameObject, "ironmanL", 15, 25);
        s.ironmanR = Shooter(handR.gameObject, "ironmanR", 15, 25);
        s.audioSource = root.AddComponent<AudioSource>();
        s.jumpSound = Clip("jump");
        s.stepSound = Clip("step");
        s.wolverineSound = Clip("claws");

        StickmanMaintainHeight mh = root.AddComponent<StickmanMaintainHeight>();
        mh.hip = root.GetComponent<Rigidbody>();
        mh.desiredHeight = 2f;
        root.AddComponent<PartAnimationController>();

        StickmanMovement m = root.AddComponent<StickmanMovement>();
        m.moveForce = 2000;
        m.jumpForce = 180;
        m.attackForce = 1000;
        m.pushBackForce = 3000;
        m.maintainHeight = mh;
        m.aimer = armR;
        Set(m, "stickmanHip", root.GetComponent<Rigidbody>());
        Set(m, "stickmanNeck", neck.GetComponent<Rigidbody>());
        Set(m, "stickmanHead", head.GetComponent<Rigidbody>());
        Set(m, "listRigs", rigs.ToArray());
        m.Leftleg = legL.GetComponent<HingeJoint>();
        m.RightLeg = legR.GetComponent<HingeJoint>();
        m.LeftKnee = jKneeL;
        m.RightKnee = jKneeR;
        m.LeftElbow = elbowL;
        m.RightElbow = elbowR;
        m.leftElbowAim = armL;
        m.rightElbowAim = armR;
        m.leftKneeAim = legL;
        m.rightKneeAim = legR;
        m.LeftHandPart = handL;
        m.RightHandPart = handR;
        m.LeftKneePart = kneeL;
        m.RightKneePart = kneeR;
        return root;
    }

    // A weapon held at the hand; it points (and fires) along its -up axis.
    static Weapon Arm(GameObject holder, string name, WEAPON_TYPE type, int damage, float delay, float range,
        float recoil, int rounds, float length)
    {
        GameObject go = Art(holder, name, 0, 0);
        go.tag = "Weapon";
        go.layer = WeaponLayer;
        Weapon w = go.AddComponent<Weapon>();
        w.rigidBody = go.AddComponent<Rigidbody>();
        Box(go, -length / 2, 0.3f, length);
        w.type = type;
        w.damage = damage;
        w.attackDelay = delay;
        w.preferedRange = range;
        w.recoilForce = recoil;
        w.currentNumRounds = rounds;
        w.audioSource = go.AddComponent<AudioSource>();
        w.attackSound = Clip(name);
        if (type == WEAPON_TYPE.RANGED)
            w.attackEffect = Art(go, "muzzleFlash", 0, -length, false);
        return w;
    }

    // Indexed by weapon id (GreatWeaponPool ids 0..2, the ids of the level data). The sword reaches
    // 1 past the hand's box, and bots swing it from that reach, so its hit lands before the hand's.
    public static Weapon[] Weapons(GameObject holder)
    {
        return new[]
        {
            Arm(holder, "Sword", WEAPON_TYPE.MELEE, 25, 0.35f, 4.2f, 0, 0, 2.4f),
            Arm(holder, "Pistol", WEAPON_TYPE.RANGED, 15, 0.4f, 10, 5, 12, 0.8f),
            Arm(holder, "Rifle", WEAPON_TYPE.RANGED, 8, 0.15f, 12, 3, 30, 1.4f),
        };
    }

    // Solid ground (ground layer) whose top is at position.y + size.y / 2.
    public static GameObject Ground(GameObject parent, string name, Vector3 position, Vector3 size)
    {
        GameObject go = Art(parent, name, position.x, position.y);
        go.layer = GroundLayer;
        Box(go, 0, size.x, size.y).size = size;
        go.AddComponent<global::Ground>();
        return go;
    }

    // A trigger that kills (InstantKill); bots keep 20 away from one tagged Damage.
    static GameObject Killer(GameObject parent, string name, float x, float y, float w, float h, bool danger = false)
    {
        GameObject go = Art(parent, name, x, y);
        go.tag = danger ? "Damage" : "Untagged";
        Box(go, 0, w, h, true);
        go.AddComponent<InstantKill>();
        return go;
    }

    static Transform[] Points(GameObject map, string name, params float[] xy)
    {
        var list = new Transform[xy.Length / 2];
        for (int i = 0; i < list.Length; i++)
            list[i] = At(map, name + i, xy[2 * i], xy[2 * i + 1]).transform;
        return list;
    }

    // Ground from -30 to 30 (top at 0 unless split), water below that kills, and deeper still the
    // zone that hides what fell (StopVisual).
    static MapPrefab Layout(GameObject parent, string name, int id, bool split)
    {
        MapPrefab map = Host.Add<MapPrefab>(parent, name);
        map.prefabID = id;
        if (split)
        {
            Ground(map.gameObject, "GroundL", new Vector3(-15.5f, -0.5f, 0), new Vector3(29, 1, 2));
            Ground(map.gameObject, "GroundR", new Vector3(15.5f, -0.5f, 0), new Vector3(29, 1, 2));
        }
        else
            Ground(map.gameObject, "Ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 2));
        Killer(map.gameObject, "Water", 0, -40, 200, 4).AddComponent<WaterUpDown>().scrollSpeed = 0.2f;
        GameObject stop = At(map.gameObject, "StopVisual", 0, -60);
        Box(stop, 0, 200, 4, true);
        stop.AddComponent<StopVisual>();
        map.playerSpawnPosition = Points(map.gameObject, "PlayerSpawn", -15, 2.5f);
        return map;
    }

    public static MapPrefab[] Maps(GameObject holder)
    {
        // 0: a field with a platform, a fire totem at the left end, a waterfall's sound and a spiked
        // ball hanging over the first bot spawn (CauGai.StartSwing drops it).
        MapPrefab field = Layout(holder, "MapField", 0, false);
        Ground(field.gameObject, "Platform", new Vector3(-4, 6.5f, 0), new Vector3(8, 1, 2));
        field.botSpawnPosition = Points(field.gameObject, "BotSpawn", 10, 2.5f, 16, 2.5f, -4, 9.5f);
        FireTotem totem = At(field.gameObject, "FireTotem", -26, 2).AddComponent<FireTotem>();
        Box(totem.gameObject, 0, 4, 4, true);
        GameObject fire = Killer(totem.gameObject, "Fire", 0, -4, 1.5f, 3);
        totem.tweener = fire.AddComponent<TweenPosition>();
        totem.tweener.from = new Vector3(0, -4, 0);
        totem.tweener.duration = 0.5f;
        totem.tweener.enabled = false;
        AudioSource fall = Art(field.gameObject, "Waterfall", 28, 6).AddComponent<AudioSource>();
        fall.clip = Clip("waterfall");
        fall.loop = true;
        fall.gameObject.AddComponent<PlayAudioSourceOnAwake>();
        GameObject cau = At(field.gameObject, "CauGai", 10, 16);
        cau.AddComponent<CauGai>();
        GameObject chain = Art(cau, "Chain", 0, 0);
        chain.AddComponent<Rigidbody>().isKinematic = true;
        GameObject ball = Art(chain, "Ball", 0, -2);
        ball.AddComponent<Rigidbody>().isKinematic = true;
        Box(ball, 0, 1.5f, 1.5f);
        ball.AddComponent<InstantKill>();

        // 1: a factory: a ceiling laser that runs 3 s in 7 and a bomb on the floor.
        MapPrefab factory = Layout(holder, "MapFactory", 1, false);
        Ground(factory.gameObject, "Catwalk", new Vector3(14, 6.5f, 0), new Vector3(10, 1, 2));
        factory.botSpawnPosition = Points(factory.gameObject, "BotSpawn", 12, 2.5f, 18, 2.5f, 14, 9.5f);
        Laser laser = Art(factory.gameObject, "Laser", -2, 16).AddComponent<Laser>();
        laser.startRaycastPoint = At(laser.gameObject, "startRaycastPoint", 0, -0.5f).transform;
        laser.objectLaser = At(laser.startRaycastPoint.gameObject, "objectLaser", 0, 0);
        laser.laserbeam = laser.objectLaser.AddComponent<LineRenderer>();
        laser.endLaser = Art(laser.objectLaser, "endLaser", 0, 0);
        GameObject hit = Killer(laser.startRaycastPoint.gameObject, "hitBox", 0, 0, 0.4f, 1, true);
        laser.hitBox = hit.GetComponent<BoxCollider>();
        laser.hitBox.center = new Vector3(0, -0.5f, 0);
        laser.maxLaserDistance = 30;
        laser.lmask = (1 << GroundLayer) | (1 << StickmanLayer);
        laser.delaybeam = true;
        laser.runTime = 3;
        laser.delayTime = 4;
        // The bomb blows on a hard hit (or tapped: Bomb.Blow).
        GameObject bomb = Art(factory.gameObject, "Bomb", 2, 0.5f);
        bomb.AddComponent<Rigidbody>();
        Box(bomb, 0, 1, 1);
        bomb.AddComponent<Bomb>();

        // 2: a broken bridge: a gap of 2 over the water (a runner crosses it, one who stops falls)
        // and a turret.
        MapPrefab bridge = Layout(holder, "MapBridge", 2, true);
        bridge.botSpawnPosition = Points(bridge.gameObject, "BotSpawn", 15, 2.5f, 22, 2.5f, 8, 2.5f);
        Art(bridge.gameObject, "Turret", 27, 1).AddComponent<RepeatShot>();
        return new[] { field, factory, bridge };
    }

    // The tutorial's own map: one ground, the water, a spawn each and a checkpoint on the right.
    public static MapPrefab TutorialMap(TutorialController t)
    {
        MapPrefab map = Layout(null, "MapTutorial", -1, false);
        map.botSpawnPosition = Points(map.gameObject, "BotSpawn", 0, 2.5f);
        GameObject here = At(map.gameObject, "MoveHere", 5, 2);
        Box(here, 0, 1, 4, true);
        TutorialCheckpoint cp = here.AddComponent<TutorialCheckpoint>();
        cp.tController = t;
        t.moveHerePosition = here.transform;
        return map;
    }

    // Falls where it is dropped; four hits by the player open it.
    public static SupplyBox Supply(GameObject holder)
    {
        GameObject go = Art(holder, "SupplyBox", 0, 0);
        go.AddComponent<Rigidbody>();
        Box(go, 0, 2.5f, 3f);
        SupplyBox box = go.AddComponent<SupplyBox>();
        box.sprRend = go.GetComponent<SpriteRenderer>();
        box.sprs = new[] { new Sprite { name = "boxBooster" }, new Sprite { name = "boxWeapon" } };
        box.healthSprite = Art(go, "health", 0, 2f, false).GetComponent<SpriteRenderer>();
        return box;
    }

    // The coin amount rising and fading over a killed bot.
    public static NGUIFlyingText FlyingText(GameObject holder)
    {
        NGUIFlyingText ft = Host.Add<NGUIFlyingText>(holder, "FlyingText");
        ft.lbcoin = Host.Add<UILabel>(ft.gameObject, "lbcoin");
        ft.tweenpos = ft.lbcoin.gameObject.AddComponent<TweenPosition>();
        ft.tweenpos.to = new Vector3(0, 2, 0);
        ft.tweenalpha = ft.lbcoin.gameObject.AddComponent<TweenAlpha>();
        ft.tweenalpha.to = 0;
        ft.tweenpos.enabled = ft.tweenalpha.enabled = false;
        return ft;
    }
}
