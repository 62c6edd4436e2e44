// The game's two scenes (Cover, Game), built in code with the objects, fields, tags, names and button wiring the scripts read.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code when Engine loads it; builders create objects in dependency order,
/// with children placed in local coordinates.
/// </summary>
public static class Scenes
{
    // Config XML for the Cover scene's promotion (FireGG.ConfigXMLUrl); empty keeps it off.
    public static string FireAdsUrl = "";

    /// <summary>
    /// Program calls this once, before the first LoadScene, so that both names resolve.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Cover", 0, BuildCover);
        Engine.RegisterScene("Game", 1, BuildGame);
    }

    // ---------- helpers ----------
    static GameObject Obj(string name, Transform parent = null, string tag = null, float x = 0, float y = 0)
    {
        // Created at the scene root; Place moves it under the parent.
        var g = new GameObject(name);
        Place(g, parent, tag, x, y);
        return g;
    }

    static GameObject Ui(string name, Transform parent)
    {
        // The RectTransform is given at construction, so UI objects never hold a plain Transform.
        var g = new GameObject(name, typeof(RectTransform));
        Place(g, parent, null, 0, 0);
        return g;
    }

    static void Place(GameObject g, Transform parent, string tag, float x, float y)
    {
        // worldPositionStays is false, so the position set below is relative to the parent.
        if (parent != null) g.transform.SetParent(parent, false);
        // Left untagged when no tag is given.
        if (tag != null) g.tag = tag;
        // The local position is always written, with z 0; with no coordinates the object sits at
        // the parent's origin.
        g.transform.localPosition = new Vector3(x, y, 0);
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick)
    {
        var g = Ui(name, parent);
        var img = g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        // Points the Button at its own Image, which Show reads for the sprite name.
        b.image = img;
        // This listener is what Commands.Click runs when it invokes onClick.
        b.onClick.AddListener(onClick);
        return b;
    }

    static Text MakeText(string name, Transform parent, string text)
    {
        var t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A CanvasGroup; panels the scripts show by alpha and raycasts start hidden with raycasts off.
    static CanvasGroup Group(GameObject g, float alpha, bool raycasts)
    {
        // Only alpha and blocksRaycasts are set; interactable keeps its default.
        var cg = g.AddComponent<CanvasGroup>();
        cg.alpha = alpha;
        cg.blocksRaycasts = raycasts;
        return cg;
    }

    /// <summary>
    /// An 8x8 blank texture with the pivot at its bottom-left corner, used where scripts need
    /// sprites to exist.
    /// </summary>
    static Sprite Blank() { return Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero); }

    // ---------- Cover ----------
    static void BuildCover()
    {
        var canvas = Ui("Canvas", null);
        var cover = Ui("CoverMananger", canvas.transform).AddComponent<CoverMananger>();
        cover.Panel = Ui("Panel", cover.transform).GetComponent<RectTransform>();
        // Three shells, each with an Image and hidden until a script shows them.
        cover.shells = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            cover.shells[i] = Ui("Shell" + (i + 1), cover.Panel);
            cover.shells[i].AddComponent<Image>();
            cover.shells[i].SetActive(false);
        }
        cover._lab = MakeText("Label", cover.Panel, "Tap to start");
        // The Tap button sits directly under the canvas; click Tap calls BeginTouch.
        MakeButton("Tap", canvas.transform, cover.BeginTouch);

        var fireGO = Ui("FireGG", canvas.transform);
        // Starts at alpha 0 with raycasts off, so Blocked refuses both FireGG buttons until a
        // script changes the group.
        Group(fireGO, 0, false);
        var fire = fireGO.AddComponent<FireGG>();
        // Guards a null value, since the public field can be assigned anywhere.
        fire.ConfigXMLUrl = FireAdsUrl ?? "";
        fire.ImageButton = MakeButton("FireGGImage", fireGO.transform, fire.OpenFireGGUrl);
        MakeButton("FireGGClose", fireGO.transform, fire.CloseFireGG);
    }

    // ---------- Game: prefabs ----------
    static GameObject Prefab(GameObject root) { return Engine.MakePrefab(root); }

    static ParticleSystem BloodParticles()
    {
        // Prefab turns the object into a prefab through Engine; the ParticleSystem is then added
        // to that prefab.
        return Prefab(Obj("Blood_Green")).AddComponent<ParticleSystem>();
    }

    static GameObject BloodPool()
    {
        var g = Obj("GreenBlood");
        g.AddComponent<SpriteRenderer>();
        var gb = g.AddComponent<GreenBlood>();
        gb.Desintegration = g.AddComponent<_2dxFX_DesintegrationFX>();
        // Three blank sprites.
        gb.SP = new[] { Blank(), Blank(), Blank() };
        return Prefab(g);
    }

    // A shot: body, collider, Bulet of its type with its sprite child SP and impact particles.
    static Bulet Shot(string name, string tag, int type, ParticleSystem blood)
    {
        // The tag tells shots apart: Bulet for the player's bullets, Bulet_Zombie for cannonballs.
        var g = Obj(name, null, tag);
        g.AddComponent<Rigidbody2D>();
        // A collider on the shot itself satisfies the check Contact makes on its second object.
        g.AddComponent<CircleCollider2D>();
        var b = g.AddComponent<Bulet>();
        b.type = type;
        // SP is a child of the shot, so it moves with it.
        b.SP = Obj("SP", g.transform);
        b.Blood_Green = blood;
        return b;
    }

    static GameObject Bullet(ParticleSystem blood)
    {
        var b = Shot("Bulet", "Bulet", 1, blood);
        var fire = Obj("Fire");
        fire.AddComponent<Animator>();
        // Fire becomes a prefab of its own, referenced from the bullet rather than parented to it.
        b.FIRE = Prefab(fire);
        b.TR = b.gameObject.AddComponent<TrailRenderer>();
        // Three gradients.
        b.CG = new[] { new Gradient(), new Gradient(), new Gradient() };
        return Prefab(b.gameObject);
    }

    static GameObject Cannonball(ParticleSystem blood)
    {
        // Type 2, tagged Bulet_Zombie; only its SP gets the color effect.
        var b = Shot("CannonBall", "Bulet_Zombie", 2, blood);
        b.SP.AddComponent<_2dxFX_ColorRGB>();
        return Prefab(b.gameObject);
    }

    // Root (tag Zombie, body, collider) / An (animator + death effect) / Body, HitBox (ZombieTrigger); Shade.
    static GameObject MakeZombie(int type, GameObject pool, GameObject spObj = null)
    {
        // The name "Zombie_" + type is what a "Zombie_*" lookup matches.
        var g = Obj("Zombie_" + type, null, "Zombie");
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<CircleCollider2D>();
        var z = g.AddComponent<Zombie>();
        z.type = type;
        var an = Obj("An", g.transform);
        z.An = an.AddComponent<Animator>();
        // Death effect by type: 6 to 8 get DesintegrationFX, 20 and up DestroyedFX, all others
        // BloodGreen. For example, 8 gets desintegration, 21 destroyed, 12 blood.
        if (type >= 6 && type <= 8) an.AddComponent<_2dxFX_DesintegrationFX>();
        else if (type >= 20) an.AddComponent<_2dxFX_DestroyedFX>();
        else an.AddComponent<_2dxFX_BloodGreen>();
        Obj("Body", an.transform);
        z.Trigger = Obj("HitBox", an.transform, "ZombieTrigger");
        // A trigger collider tagged ZombieTrigger, two levels below the root.
        z.Trigger.AddComponent<CircleCollider2D>().isTrigger = true;
        // The shade sits 0.3 below the zombie's origin.
        z.Shade = Obj("Shade", g.transform, null, 0, -0.3f).AddComponent<SpriteRenderer>();
        z.BloodPool = pool;
        // Null unless a prefab is passed: the cannonball for type 21 in sections, or z1 for type
        // 8.
        z.SpObj = spObj;
        return g;
    }

    // A map section: three waypoints 3 apart, zombie points, zombies placed in it, scenery and an obstacle.
    static GameObject Section(string name, int points, bool bomb, GameObject pool, GameObject cannon, params int[] zombies)
    {
        var g = Obj(name);
        // Waypoints at y 1, 4 and 7.
        for (int i = 0; i < 3; i++) Obj("WayPoint", g.transform, "WayPoint", 0, 1 + 3 * i);
        // Points alternate x -1.5 and 1.5, rising 2.5 each: with points 2, they are (-1.5, 2.5)
        // and (1.5, 5).
        for (int i = 0; i < points; i++) Obj("ZombiePoint", g.transform, "ZombiePoint", i % 2 == 0 ? -1.5f : 1.5f, 2.5f + 2.5f * i);
        for (int i = 0; i < zombies.Length; i++)
        {
            // Only type 21 gets the cannonball prefab.
            var z = MakeZombie(zombies[i], pool, zombies[i] == 21 ? cannon : null);
            // Bosses (20 and up) are centred at x 0; the others alternate 2 and -2 by index, all
            // at y 5.5. In Map_2A, type 9 goes to x 2 and type 12 to x -2.
            Place(z, g.transform, null, zombies[i] >= 20 ? 0 : (i % 2 == 0 ? 2f : -2f), 5.5f);
        }
        Obj("Desk", g.transform, "Desk", -3.5f, 2);
        Obj("Junk", g.transform, "Junk", 3.5f, 4.5f);
        Obj("Shellcrater", g.transform, "Shellcrater", 1, 7);
        // Of the scenery objects, only the obstacle gets a collider.
        Obj("Obstacle", g.transform, "Obstacle", 3, 6.5f).AddComponent<BoxCollider2D>();
        // When bomb is true, a bomb tagged Boom with a collider is added.
        if (bomb) Obj("Bomb", g.transform, "Boom", -3, 6).AddComponent<CircleCollider2D>();
        // The whole section, children included, becomes one prefab.
        return Prefab(g);
    }

    static GameObject Blast(string name, int type)
    {
        var g = Obj(name);
        g.AddComponent<BoomTrigger>().type = type;
        var c = g.AddComponent<CircleCollider2D>();
        // Blasts detect by trigger, not by collision.
        c.isTrigger = true;
        return Prefab(g);
    }

    // ---------- Game ----------
    static void BuildGame()
    {
        // Shared prefabs come first, since bullets, zombies and sections take them as arguments.
        var blood = BloodParticles();
        var pool = BloodPool();
        var cannon = Cannonball(blood);

        // GameManager and Walls first: CameraController.Awake reads both.
        var gm = Obj("GameManager").AddComponent<GameManager>();
        gm.BuletPerf = Bullet(blood);
        var st = Obj("ShootTarget");
        st.AddComponent<_2dxFX_BlackHole>();
        st.AddComponent<ShootTarget>();
        gm.ST = Prefab(st);

        var walls = Obj("Walls").AddComponent<Walls>();
        // Four walls tagged Wall, each with a box collider.
        foreach (var w in new[] { "Wall_Bottom", "Wall_Top", "Wall_Left", "Wall_Right" })
            Obj(w, walls.transform, "Wall").AddComponent<BoxCollider2D>();

        var camGO = Obj("MainCamera", null, "MainCamera");
        // The camera sits at z -20, in front of the sprites, which are at z 0.
        camGO.transform.localPosition = new Vector3(0, 0, -20);
        camGO.AddComponent<Camera>().orthographicSize = 3.6f;
        camGO.AddComponent<Colorful.GaussianBlur>();
        // The ammo panel is a child of the camera, so it moves with it.
        var ammo = Obj("BuletPanel", camGO.transform);
        var bm = ammo.AddComponent<BuletManager>();
        bm.buletIcon = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Icons are at x 0.3 to 1.5 in steps of 0.3, all at y -0.3; the fifth icon (i 4) is at
            // x 1.5.
            var icon = Obj("BuletIcon" + (i + 1), ammo.transform, null, 0.3f + 0.3f * i, -0.3f);
            icon.AddComponent<SpriteRenderer>();
            icon.AddComponent<_2dxFX_EnergyBar>();
            bm.buletIcon[i] = icon;
        }
        // Added only after GameManager, Walls and the ammo panel exist.
        camGO.AddComponent<CameraController>().buletPanel = ammo;
        gm.Claw = Obj("Claw", camGO.transform);
        gm.Claw.AddComponent<_2dxFX_CircleFade>();

        // Zombie prefabs: level 1 (index 4 is the rare one), level 2; sections hold 5, 9, 12 and the bosses.
        var z1 = MakeZombie(1, pool);
        var zm = Obj("Zombies").AddComponent<ZombieManager>();
        // Level 1 holds types 1, 2, 3, 4 and 6; level 2 holds types 8, 10 and 11.
        zm.Zombies_Level_1 = new[] { Prefab(z1), Prefab(MakeZombie(2, pool)), Prefab(MakeZombie(3, pool)),
            Prefab(MakeZombie(4, pool)), Prefab(MakeZombie(6, pool)) };
        zm.Zombies_Level_2 = new[] { Prefab(MakeZombie(8, pool, z1)), Prefab(MakeZombie(10, pool)), Prefab(MakeZombie(11, pool)) };

        var map = Obj("Map");
        Obj("Obstacles", map.transform);
        var mm = map.AddComponent<MapManager>();
        // Each map list holds section prefabs; the boss list has one section per boss type, 20, 21
        // and 22.
        mm.Maps_0 = new[] { Section("Map_0", 2, false, pool, cannon) };
        mm.Maps_1 = new[] { Section("Map_1A", 2, true, pool, cannon), Section("Map_1B", 1, false, pool, cannon, 5) };
        mm.Maps_2 = new[] { Section("Map_2A", 2, true, pool, cannon, 9, 12), Section("Map_2B", 1, false, pool, cannon, 8) };
        mm.Maps_Boss = new[] { Section("Map_Boss20", 0, false, pool, cannon, 20), Section("Map_Boss21", 0, false, pool, cannon, 21),
            Section("Map_Boss22", 1, true, pool, cannon, 22) };

        var pm = Obj("Player").AddComponent<PlayerManager>();
        // Tagged Player, 1.5 below its parent's origin.
        pm.MainPlayer = Obj("MainPlayer", pm.transform, "Player", 0, -1.5f);
        pm.MainPlayer.AddComponent<Rigidbody2D>();
        pm.MainPlayer.AddComponent<CapsuleCollider2D>();
        // The root animator and three child animators for the head, body and foot.
        pm.PlayerRoot = pm.MainPlayer.AddComponent<Animator>();
        pm.PlayerHead = Obj("PlayerHead", pm.MainPlayer.transform).AddComponent<Animator>();
        pm.PlayerBody = Obj("PlayerBody", pm.MainPlayer.transform).AddComponent<Animator>();
        pm.PlayerFoot = Obj("PlayerFoot", pm.MainPlayer.transform).AddComponent<Animator>();
        pm.PlayerFoot.gameObject.AddComponent<StepGO>();

        var em = Obj("ExplosionManager").AddComponent<ExplosionManager>();
        // Blast types: smoke 3, cannonball 2, boom 1, player return 4.
        em.EX_Smoke = Blast("EX_Smoke", 3);
        em.EX_CannonBall = Blast("EX_CannonBall", 2);
        em.EX_Boom = Blast("EX_Boom", 1);
        em.EX_PlayerReturn = Blast("EX_PlayerReturn", 4);

        var ground = Obj("Ground").AddComponent<RoundFlow>();
        // Four tiles 5.12 apart: Ground_0 at y 15.36, Ground_1 at 10.24, Ground_2 at 5.12,
        // Ground_3 at 0.
        ground.Rounds = new GameObject[4];
        for (int i = 0; i < 4; i++) // top tile first: RoundFlow moves the last (lowest) one above the first
            ground.Rounds[i] = Obj("Ground_" + i, ground.transform, null, 0, 5.12f * (3 - i));

        Obj("HealthbarRoot").AddComponent<HealthbarRoot>();

        // Sits at the root, not under the canvas; Commands.Joy finds it by its ETCJoystick
        // component.
        var joyGO = Ui("Joystick", null);
        var joy = joyGO.AddComponent<ETCJoystick>();
        gm.Joy = joyGO;

        // ---------- UI ----------
        var canvas = Ui("Canvas", null).transform;

        // Only MainPanel starts shown, at alpha 1 with raycasts on; the other panels start at
        // alpha 0 with raycasts off.
        var main = Panel<MainPanel>(canvas, UIPanelType.MainPanel, 1, true);
        var mainGO = main.gameObject;
        // The touch command clicks this button.
        MakeButton("ShootPad", mainGO.transform, main.UpdateFromJoy);
        main.pause = MakeButton("Pause", mainGO.transform, main.OnButtonClick_pause).gameObject;
        main.play = MakeButton("Play", mainGO.transform, main.OnButtonClick_play).gameObject;
        // Play starts inactive, so Blocked refuses it until a script activates it.
        main.play.SetActive(false);
        MakeButton("Setup", mainGO.transform, main.OnButtonClick_setup);
        main.BPUI = Ui("BPUI", mainGO.transform).GetComponent<RectTransform>();
        main.BPBase = Ui("BPBase", main.BPUI).AddComponent<Image>();
        // Made at the root, then turned into a prefab.
        var lab = Ui("BossLab", null);
        lab.AddComponent<Text>();
        lab.AddComponent<BossLab>();
        main.bossLab = Prefab(lab);
        gm.TIP = MakeText("TIP", mainGO.transform, "Tap to shoot").gameObject;
        main.CPanel = Ui("CPanel", mainGO.transform);
        main.CPanel.AddComponent<Image>();
        // These listeners are what Commands.Joy invokes: start, move, speed, end.
        joy.onMoveStart.AddListener(main.MoveStart);
        joy.onMove.AddListener(main.Move);
        joy.onMoveSpeed.AddListener(main.MoveSpeed);
        joy.onMoveEnd.AddListener(main.MoveOver);

        var uni = Panel<UniversalPanel>(canvas, UIPanelType.UniversalPanel, 0, false);
        var uniGO = uni.gameObject;
        uniGO.GetComponent<CanvasGroup>().interactable = false; // UniversalPanel turns both on and off
        uni.bgRT = Ui("Bg", uniGO.transform).GetComponent<RectTransform>();
        // These share names with the top-level panels, which are active; GameObject.Find by bare
        // name reaches active objects only, so a path such as UniversalPanel/ContinuePanel selects
        // the sub-panel.
        uni.ContinuePanel = SubPanel("ContinuePanel", uniGO.transform);
        uni.OverPanel = SubPanel("OverPanel", uniGO.transform);
        uni.SetupPanel = Ui("SetupPanel", uniGO.transform);
        // Alpha 0 with raycasts on; the panel is deactivated below, only after its buttons exist.
        Group(uni.SetupPanel, 0, true);
        MakeButton("MButton", uni.SetupPanel.transform, uni.SMusic);
        MakeButton("SButton", uni.SetupPanel.transform, uni.SSound);
        MakeButton("Button_AD", uni.SetupPanel.transform, uni.buyRemoveAds);
        MakeButton("Button_RAD", uni.SetupPanel.transform, uni.Restore);
        MakeButton("Star", uni.SetupPanel.transform, uni.Star);
        // Lookup still finds these buttons while the panel is inactive, but Blocked refuses them.
        uni.SetupPanel.SetActive(false);
        var buttons = Ui("Buttons", uniGO.transform);
        // Alpha 0 with raycasts on.
        uni.buttonG = Group(buttons, 0, true);
        uni.buttonRT = buttons.GetComponent<RectTransform>();
        uni.YButton = MakeButton("YesButton", buttons.transform, uni.ok);
        uni.NButton = MakeButton("NoButton", buttons.transform, uni.cancel);

        var cp = Panel<ContinuePanel>(canvas, UIPanelType.ContinuePanel, 0, false);
        MakeButton("ContinueOk", cp.transform, cp.ok);
        MakeButton("ContinueCancel", cp.transform, cp.cancel);

        var op = Panel<OverPanel>(canvas, UIPanelType.OverPanel, 0, false);
        MakeButton("OverRestart", op.transform, op.restart);
        MakeButton("OverRank", op.transform, op.rank);
    }

    // A panel UIManager finds as Canvas/<type>: its CanvasGroup and BasePanel.
    static T Panel<T>(Transform canvas, UIPanelType type, float alpha, bool raycasts) where T : BasePanel
    {
        // Named after the enum value: UIPanelType.OverPanel gives Canvas/OverPanel.
        var g = Ui(type.ToString(), canvas);
        Group(g, alpha, raycasts);
        // Added after the group, so the CanvasGroup already exists when the panel component
        // appears.
        return g.AddComponent<T>();
    }

    static GameObject SubPanel(string name, Transform parent)
    {
        var g = Ui(name, parent);
        Group(g, 0, true);
        // An empty text named No.
        MakeText("No", g.transform, "");
        // Starts inactive, so Show lists none of its contents.
        g.SetActive(false);
        return g;
    }
}
