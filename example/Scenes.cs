/*
 * Stands in for the game's scene files by building object trees in code. Each builder makes a
 * root, keeps it inactive while components are added and their fields wired, then activates it so
 * Awake runs with the fields already set. Node and Add are the shared building blocks, Sized sets
 * a UI size, and BuildStageButton and Spot fill in repeated parts. NewLevel returns its root still
 * inactive, so AddTutorial and AddStep can change it before the caller activates it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes as their scene files would: the game's components on new objects, their
/// fields set while the root is inactive, then the root activated. No game logic lives here.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One machine spot per name, placed left to right in this order by NewLevel. The count sets
    /// how many machines a level has.
    /// </summary>
    public static readonly string[] MACHINES = {
        "spot-coffee", "spot-cream0", "spot-blender0", "spot-fryer0", "spot-bean-bar", "spot-salad-bar", "spot-kebab", "spot-bliny0"
    };

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's local position at zero under
    /// the parent. An inactive node also keeps the components below it from waking until it is
    /// activated.
    /// </summary>
    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes its own child object, so two components added this way never share an
    /// object.
    /// </summary>
    public static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Node(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// The cast throws InvalidCastException unless the transform is already a RectTransform.
    /// Callers pass a UI component, or an object that was given a ScrollRect first.
    /// </summary>
    static T Sized<T>(T c, float width, float height) where T : Component
    {
        ((RectTransform)c.transform).sizeDelta = new Vector2(width, height);
        return c;
    }

    /// <summary>
    /// The game-wide managers. SaveManager comes first: the others read what it loads.
    /// </summary>
    public static void BuildManagers()
    {
        // The root stays inactive until every field below is set. LocalizationManager's Awake
        // reads languages while loading its texts, so languages must be assigned before
        // activation.
        var root = new GameObject("Managers");
        root.SetActive(false);
        var t = root.transform;
        Add<SaveManager>("SaveManager", t);
        Add<BalanceManager>("BalanceManager", t);
        Add<LevelManager>("LevelManager", t);
        Add<SpotManager>("SpotManager", t);
        Add<RecollectManager>("RecollectManager", t);
        Add<SoundManager>("SoundManager", t);
        Add<EffectsManager>("EffectsManager", t);
        Add<ParticleRewardManager>("ParticleRewardManager", t);
        Add<GenderManager>("GenderManager", t);
        Add<GameManager>("GameManager", t);
        Add<CameraFit>("CameraFit", t);
        var localization = Add<LocalizationManager>("LocalizationManager", t);
        // English is the fallback LocalizationManager loads when the device language has no entry
        // here. A device set to Spanish loads lang_es.
        localization.languages = new[] {
            new LanguageDTO { language = SystemLanguage.English, file = "lang_en" },
            new LanguageDTO { language = SystemLanguage.Spanish, file = "lang_es" },
        };

        var popups = Add<PopupManager>("PopupManager", t);
        popups.gameObject.AddComponent<GraphicRaycaster>();
        // The confirm popup is a full-screen 720x1280 image with a price text. It starts hidden
        // and is the only entry in popups, at index 0, the number of PopupId.ConfirmSpend.
        var confirm = Sized(Add<Image>("ConfirmSpend", popups.transform), 720, 1280).gameObject.AddComponent<PopupConfirmSpend>();
        confirm.txt_price = Add<TextMeshProUGUI>("Price", confirm.transform);
        confirm.gameObject.SetActive(false);
        popups.popups = new[] { confirm.gameObject };
        Add<CurtainManager>("CurtainManager", t).gameObject.AddComponent<GraphicRaycaster>();

        var maller = Add<MallerManager>("MallerManager", t);
        // The shop menu starts hidden. ShowMallerMenu fills txt_missing and then activates it.
        maller.menu = Node("Menu", maller.transform, false);
        maller.txt_missing = Add<TextMeshProUGUI>("Missing", maller.menu.transform);
        root.SetActive(true);
    }

    /// <summary>
    /// The map: four stage buttons, two to a world, under the HUD with the balance.
    /// </summary>
    public static StageMapWorld BuildMap()
    {
        var root = new GameObject("StageMap");
        root.SetActive(false);
        var hud = Node("Hud", root.transform);
        var gr_canvas = hud.AddComponent<GraphicRaycaster>();
        Sized(Add<Image>("TopBar", hud.transform), 720, 100).transform.localPosition = new Vector3(0, 590);
        // One end node per currency, named by casting 0 to 2 to CurrencyId (Coins, Gems,
        // Ingredients). They sit across the top bar at x -250, 0 and 250, and each piggy receives
        // them as end_coin, end_gem and end_ingredient.
        var ends = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            ends[i] = Node(((EnumConfig.CurrencyId)i).ToString(), hud.transform);
            ends[i].transform.localPosition = new Vector3(-250 + 250 * i, 590);
        }

        var world = Add<StageMapWorld>("MapWorld", root.transform);
        // ScreenStageMap is put on the root, the same object Program destroys to leave the map.
        root.AddComponent<ScreenStageMap>().MapWorld = world;
        // ScrollRect, a UI component, brings a RectTransform, which Sized on the next line needs.
        world.scroll = world.gameObject.AddComponent<ScrollRect>();
        world.scroll_rt = Sized(world.transform, 720, 1280) as RectTransform;
        world.world_content = Node("Content", world.transform);
        world.btn_prev = Add<StageButtonNavigation>("Prev", world.transform).gameObject;
        // Prev gets an x scale of -1, so it faces opposite to Next.
        world.btn_prev.transform.localPosition = new Vector3(-320, 0);
        world.btn_prev.transform.localScale = new Vector3(-1, 1, 1);
        world.btn_next = Add<StageButtonNavigation>("Next", world.transform).gameObject;
        world.btn_next.transform.localPosition = new Vector3(320, 0);

        // Three sprites, shared by all four buttons.
        var sprites = new[] { new Sprite { name = "coin" }, new Sprite { name = "gem" }, new Sprite { name = "ingredient" } };
        // Button i gets stage i+1 and world i/2. Buttons 0 and 1 are world 0 at x -150 and 150.
        // Buttons 2 and 3 are world 1 at 570 and 870, one 720-wide page to the right.
        for (int i = 0; i < 4; i++)
        {
            var button = Sized(Add<StageButton>("Stage" + (i + 1), world.world_content.transform), 200, 200);
            button.stage_id = (EnumConfig.StageId)(i + 1);
            button.world = i / 2;
            button.transform.localPosition = new Vector3(720 * (i / 2) + (i % 2 == 0 ? -150 : 150), 0);
            // Every button shares the HUD's raycaster.
            button.gr_canvas = gr_canvas;
            button.sprite_coin = sprites[0];
            button.sprite_gem = sprites[1];
            button.sprite_ing = sprites[2];
            BuildStageButton(button, ends);
        }
        root.SetActive(true);
        return world;
    }

    static GameObject Face(string name, Transform parent)
    {
        return Sized(Add<Image>(name, parent), 200, 200).gameObject;
    }

    static void BuildStageButton(StageButton button, GameObject[] ends)
    {
        var t = button.transform;
        button.cont_faces = Node("Faces", t);
        var faces = button.cont_faces.transform;
        button.face_open1 = Face("Open1", faces);
        button.face_open2 = Face("Open2", faces);
        button.face_open3 = Face("Open3", faces);
        button.face_closed = Face("Closed", faces);
        button.face_building = Face("Building", faces);
        // The building face gets three tool nodes, which StageBuildingZone holds as hammer,
        // pickaxe and saw.
        var zone = button.face_building.AddComponent<StageBuildingZone>();
        zone.hammer = Node("Hammer", zone.transform);
        zone.pickaxe = Node("Pickaxe", zone.transform);
        zone.saw = Node("Saw", zone.transform);
        button.ani_opening = Node("Opening", t);
        button.animator_opening = button.ani_opening.AddComponent<Animator>();
        // Fireworks start inactive, unlike the News particle system.
        button.particle_fireworks = Node("Fireworks", t, false);
        button.particle_news = Add<ParticleSystem>("News", t);

        button.cont_uis = Node("Uis", t);
        var uis = button.cont_uis.transform;
        button.ui_open = Node("UiOpen", uis);
        button.txt_stars = Add<TextMeshProUGUI>("Stars", button.ui_open.transform);
        button.box_upgrade_price = Node("UpgradePrice", button.ui_open.transform);
        button.txt_upgrade_price = Add<TextMeshProUGUI>("Price", button.box_upgrade_price.transform);
        button.img_upgrade_price = Add<Image>("Currency", button.box_upgrade_price.transform);
        button.ui_closed = Node("UiClosed", uis);
        button.txt_closed_price = Add<TextMeshProUGUI>("Price", button.ui_closed.transform);
        button.img_closed_price = Add<Image>("Currency", button.ui_closed.transform);
        button.ui_building = Node("UiBuilding", uis);
        button.txt_building_time = Add<TextMeshProUGUI>("Time", button.ui_building.transform);
        button.txt_building_price = Add<TextMeshProUGUI>("Price", button.ui_building.transform);
        button.img_building_price = Add<Image>("Currency", button.ui_building.transform);
        button.ui_opening = Node("UiOpening", uis);

        // The piggy sits inside the open UI group, so it is active only while that group is.
        var collect = Add<StageButtonCollect>("Piggy", button.ui_open.transform);
        collect.gameObject.AddComponent<Button>();
        // RecollectId and StageId use the same numbers 1 to 4 for the same restaurants. The int
        // cast therefore gives each stage its own piggy, for example FishHouse 3 becomes
        // RecollectId.FishHouse.
        collect.recollect_id = (EnumConfig.RecollectId)(int)button.stage_id;
        collect.rt_face = (RectTransform)Node("Face", collect.transform).transform;
        collect.face_open = Node("Full", collect.transform);
        collect.face_closed = Node("Empty", collect.transform);
        collect.txt_reward = Add<TextMeshProUGUI>("Reward", collect.transform);
        // The piggy's end targets are the HUD's currency nodes, in CurrencyId order.
        collect.end_coin = ends[0];
        collect.end_gem = ends[1];
        collect.end_ingredient = ends[2];
        button.btn_collect = collect;

        button.tuto_hand = Node("TutoHand", t);
        button.particle_confetti = Node("Confetti", t, false);
        // New is made with its Image and an inactive Letters child, then hidden, so it starts off
        // like the confetti.
        button.ani_new = Add<Image>("New", t).gameObject;
        Node("Letters", button.ani_new.transform, false);
        button.ani_new.SetActive(false);
    }

    /// <summary>
    /// A level of the stage being played: its machines, its wifi corner, its rules and the tutorial
    /// HUD. Left inactive, for a tutorial to be added; Start activates it.
    /// </summary>
    public static GameObject NewLevel()
    {
        // The root is left inactive on return, so AddTutorial can mark the machines unpokeable and
        // link the tutorial before the level's Awake and Start run.
        var root = new GameObject("Level");
        root.SetActive(false);
        var t = root.transform;
        Add<GameLogic>("GameLogic", t);
        Add<MachineManager>("MachineManager", t);
        // The player is its own object, and PlayerManager is handed it before either one wakes.
        Add<PlayerManager>("PlayerManager", t).Player = Add<Player>("Player", t);
        var spawner = Add<ObjectSpawner>("ObjectSpawner", t);
        spawner.gate = Node("Gate", t).transform;
        spawner.gate.localPosition = new Vector3(-300, -400);

        // The tutorial HUD and its laca and skip nodes start hidden. txt_tuto is the text Program
        // prints after each step.
        var tutorial = Add<TutorialManager>("TutorialManager", t);
        tutorial.tuto_hud = Node("TutoHud", tutorial.transform, false);
        tutorial.txt_tuto = Add<TextMeshProUGUI>("Text", tutorial.tuto_hud.transform);
        tutorial.laca = Node("Laca", tutorial.tuto_hud.transform, false);
        tutorial.btn_skip = Node("Skip", tutorial.tuto_hud.transform, false);

        // Machines go under WorldIso, because MachineManager.ProductTipThis looks for them only
        // among WorldIso.instance's children.
        var world = Add<WorldIso>("WorldIso", t);
        for (int i = 0; i < MACHINES.Length; i++)
        {
            // Spot returns the child Object node, so Machine and Poke sit on that child, not on
            // the ObjectSpot. Machine i lands at x -280 + 80i, from -280 to 280 for the eight
            // names.
            var machine = Spot(MACHINES[i], world.transform, null, new Vector3(-280 + 80 * i, 100)).AddComponent<Machine>();
            machine.center = new Vector3(0, 40);
            // Each tip starts hidden. ProductTipThis shows it while the machine's Poke is
            // pokeable.
            machine.tip = Node("Tip", machine.transform, false);
            machine.gameObject.AddComponent<Poke>();
        }

        // The router and the couch both get this object as fab_data, so they share one set of wifi
        // settings.
        var wifi_data = Add<WifiData>("WifiData", t);
        wifi_data.fail_chance = 0.3f;
        wifi_data.price = 20;
        wifi_data.capacity = 1;
        var router = Spot("spot-router", world.transform, wifi_data.gameObject, new Vector3(200, -200)).AddComponent<WifiRouter>();
        router.fail_alert = Node("FailAlert", router.transform);
        router.fail_alert.AddComponent<WifiFailAlert>();
        router.lazy_alert = Node("LazyAlert", router.transform);
        var couch = Spot("spot-couch0", world.transform, wifi_data.gameObject, new Vector3(100, -300));
        couch.AddComponent<SpriteRenderer>().sortingOrder = 10;
        Add<WifiCouchSpot>("Seat", couch.transform).depth_offset = 1;
        return root;
    }

    /// <summary>
    /// Makes an ObjectSpot holding one ObjectSpotChild that points back to it. The child's object
    /// is returned so the caller can add its components there.
    /// </summary>
    static GameObject Spot(string name, Transform world, GameObject fab_data, Vector3 position)
    {
        var spot = Add<ObjectSpot>(name, world);
        spot.fab_data = fab_data;
        // The game reads an object's local position as its place in the level.
        var obj = Add<ObjectSpot.ObjectSpotChild>("Object", spot.transform);
        obj.spot = spot;
        obj.transform.localPosition = position;
        return obj.gameObject;
    }

    /// <summary>
    /// The level's tutorial: its machines wait, unpokeable, for the steps that use them.
    /// </summary>
    public static T AddTutorial<T>(GameObject level) where T : TutoLevel, new()
    {
        // The true argument includes inactive objects. Without it, the still-inactive level would
        // yield no Poke at all.
        foreach (var poke in level.GetComponentsInChildren<Poke>(true))
        {
            poke.IsPokeable = false;
        }
        var tuto = Add<T>("Tutorial", level.transform);
        // NewLevel adds exactly one TutorialManager, found the same way through the inactive root,
        // and its tuto_level becomes this tutorial.
        level.GetComponentsInChildren<TutorialManager>(true)[0].tuto_level = tuto;
        return tuto;
    }

    /// <summary>
    /// A step with one hole and one arrow. A step with delay_next moves on by itself.
    /// </summary>
    public static TutoElement AddStep(TutoLevel tuto, int order, string text_identifier, float delay_next, params string[] conditions)
    {
        // conditions stays empty when none are passed, as for Program's steps 0 and 7, which have
        // only delay_next.
        var step = Add<TutoElement>("Step" + order, tuto.transform);
        step.order = order;
        step.text_identifier = text_identifier;
        step.delay_next = delay_next;
        step.conditions.AddRange(conditions);
        step.holes = new[] { (RectTransform)Node("Hole", step.transform).transform };
        step.arrows = new[] { (RectTransform)Node("Arrow", step.transform).transform };
        return step;
    }

    public static CustomerWifi NewCustomer()
    {
        // The customer is a root object of its own, active at once and under no level. Its angry
        // face starts hidden until SetAngry(true).
        var customer = new GameObject("CustomerWifi").AddComponent<CustomerWifi>();
        customer.animator = customer.gameObject.AddComponent<Animator>();
        customer.angry_face = Node("Angry", customer.transform, false);
        Add<SpriteRenderer>("Figure", customer.transform).gameObject.AddComponent<ObjectDepthChildGaf>();
        return customer;
    }
}
