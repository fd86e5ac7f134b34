/*
 * The host's part of the scenes: builds "Loading" and "Game" as Unity would load them, with every
 * object the scripts find, the components they get and the fields the inspector sets, and the
 * prefabs that Resources.Load and the inspector hand out. Placeholder layout: a 1080 x 1920
 * canvas, three lanes 300 apart, the track 400 above the bottom edge.
 */
using DG.Tweening;
using DragonBones;
using UnityEngine;
using UnityEngine.UI;

public static class GameScenes
{
    /// <summary>
    /// Layer numbers for the coast tiles and the top coast edge. Every other node stays on layer 0,
    /// the GameObject default.
    /// </summary>
    const int CoastLayer = 8;
    const int EdgeLayer = 9;
    /// <summary>
    /// Lane i sits at x = (i - 1) * 300, so Left, Center and Right are at -300, 0 and 300. This
    /// holds in the track, in each obstacle row and in the monster attack.
    /// </summary>
    static readonly string[] lanes = { "Left", "Center", "Right" };
    /// <summary>
    /// The order ties role i to the i-th role group built in BuildGame and to the sprite of
    /// carousel item i in BuildFood.
    /// </summary>
    static readonly string[] roleNames = { "Egg", "Meat", "Cucumber", "Pumpkin", "Eggplant" };

    /// <summary>Registers both scenes and the prefabs with the stand-in engine.</summary>
    public static void Register()
    {
        Engine.RegisterScene("Loading", BuildLoading);
        Engine.RegisterScene("Game", BuildGame);
        for (int i = 0; i < 8; i++)
        {
            // Each pass copies i so that every factory keeps its own index. Lambdas capturing i
            // itself would all see 8 after the loop, and guideRows[8] is out of range.
            int index = i;
            Engine.RegisterPrefab("Prefab/Obstacle" + i, () => GuideRow(index));
        }
        for (int i = 0; i < 2; i++)
        {
            // Declared inside the loop, so each factory captures its own name, Coast0 or Coast1.
            string name = "Coast" + i;
            Engine.RegisterPrefab("Prefab/" + name, () => CoastTile(name));
        }
        Engine.RegisterPrefab("Prefab/AchievementItem", AchievementItemPrefab);
        Engine.RegisterPrefab("Prefab/AchievementAnim", () => With<Image>(Node(null, "AchievementAnim")).gameObject);
    }

    static GameObject Node(Transform parent, string name, float x = 0, float y = 0, float w = 100, float h = 100, bool active = true)
    {
        // The GameObject constructor adds a RectTransform as its first component, and the
        // sizeDelta cast below relies on that.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        // Set after SetParent, which keeps the world position and scale. If they were set first, x
        // and y would be read as world coordinates and turned into an offset from the parent. The
        // scale would also be divided by the parent's.
        go.transform.localPosition = new Vector3(x, y, 0);
        go.transform.localScale = Vector3.one;
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        // Activation comes last. A node made inactive here does not wake the components its
        // callers add later, because Attach only calls Engine.AwakeTree on objects active in the
        // hierarchy.
        go.SetActive(active);
        return go;
    }

    static T With<T>(GameObject go) where T : Component, new()
    {
        return go.AddComponent<T>();
    }

    static Transform Panel(Transform parent, string name, bool active = true)
    {
        // A full-screen 1080 x 1920 panel centred on its parent.
        return Node(parent, name, 0, 0, 1080, 1920, active).transform;
    }

    static Button Btn(Transform parent, string name, float x = 0, float y = 0)
    {
        GameObject go = Node(parent, name, x, y);
        With<Image>(go);
        return With<Button>(go);
    }

    static Text Txt(Transform parent, string name, string text = "")
    {
        Text t = With<Text>(Node(parent, name));
        t.text = text;
        return t;
    }

    static Transform Img(Transform parent, string name, bool active = true)
    {
        GameObject go = Node(parent, name, 0, 0, 100, 100, active);
        With<Image>(go);
        return go.transform;
    }

    // ---- Loading ----

    static void BuildLoading()
    {
        // The root sits at half the canvas size, so children placed at 0, 0 end up in its middle.
        GameObject canvas = Node(null, "Loading", 540, 960, 1080, 1920);
        Transform group = Node(canvas.transform, "RoleGroup").transform;
        for (int i = 0; i < 5; i++)
        {
            Img(group, "Role" + i);
        }
        With<Slider>(Node(canvas.transform, "Slider"));
        Txt(canvas.transform, "Text");
        // UILoading is added last. Adding it to this active root runs Engine.AwakeTree at once, so
        // the role images, slider and text must already exist. Every builder below keeps the same
        // order: children first, the script after.
        With<UILoading>(canvas);
    }

    // ---- Game ----

    static void BuildGame()
    {
        // Coast tiles and the edge collide with nothing on layer 0, where the roles and items are.
        // Coast tiles also skip each other, which leaves only tile-to-edge contacts.
        Physics2D.IgnoreLayerCollision(CoastLayer, 0);
        Physics2D.IgnoreLayerCollision(EdgeLayer, 0);
        Physics2D.IgnoreLayerCollision(CoastLayer, CoastLayer);

        GameObject centerObj = Node(null, "ControlCenter");
        // ControlCenter goes through Engine.AwakeTree when added, before any of the references
        // below are assigned to its fields.
        ControlCenter center = With<ControlCenter>(centerObj);

        Transform sound = Node(null, "SoundMananger").transform;
        foreach (string name in new[] { "Music", "Effect0", "Effect1", "Effect2", "Effect3" })
        {
            With<AudioSource>(Node(sound, name));
        }
        With<SoundMananger>(sound.gameObject);

        Transform canvas = Node(null, "Canvas", 540, 960, 1080, 1920).transform;
        Transform track = Node(canvas, "Track", 0, -560, 900, 100).transform;
        for (int i = 0; i < 3; i++)
        {
            // The track's three lane markers, which carry no components.
            Node(track, lanes[i], (i - 1) * 300, 0);
        }

        // The achievement list and the view guide start before the lobby, whose Start shows the
        // achievement's login row on a new day and posts the view guide's first step.
        center.uiAchievement = BuildAchievement(canvas);
        center.uIViewGuide = BuildViewGuide(canvas);
        BuildLobby(canvas);
        BuildCoast(canvas);
        center.obstacle = BuildObstacle(canvas);

        center.uiRoleCtrl = new UIRoleCtrl[5];
        Transform[] roles = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            center.uiRoleCtrl[i] = BuildRole(canvas, roleNames[i]);
            roles[i] = center.uiRoleCtrl[i].transform;
        }

        // The monster starts 150 above the bottom edge. Its start marker at -1100 lies below the
        // canvas, whose bottom is at -960.
        GameObject monster = Node(canvas, "Monster", 0, -810, 300, 200);
        With<UnityArmatureComponent>(monster);
        center.monsterCtrl = With<MonsterCtrl>(monster);
        center.monsterCtrl.startPos = Node(canvas, "MonsterStart", 0, -1100).transform;

        BuildMonsterAttack(canvas);
        center.uiAsset = BuildAsset(canvas);
        // Found by path inside the lobby, so BuildLobby must run first. Without it, Find gives
        // null and GetComponent throws.
        center.uiReward = canvas.Find("Bg/UIBg/UIReward").GetComponent<UIReward>();
        center.uiAD = BuildAD(canvas);
        center.uiShop = BuildShop(canvas);
        center.uiSet = BuildSet(canvas);
        center.uiSettlement = BuildSettlement(canvas);
        // UIFood gets the same five role groups that uiRoleCtrl holds, in roleNames order.
        center.uiFood = BuildFood(canvas, roles);
        center.uiGuide = BuildGuide(canvas);
    }

    static void BuildLobby(Transform canvas)
    {
        GameObject bg = Node(canvas, "Bg", 0, 0, 1080, 1920);
        Transform uiBg = Panel(bg.transform, "UIBg");
        Img(uiBg, "RoleBg");
        Img(uiBg, "RoleBottom");
        // The logo gets a DOTweenAnimation besides its image.
        GameObject logo = Node(uiBg, "Logo", 0, 700);
        With<Image>(logo);
        With<DOTweenAnimation>(logo);
        // StartBtn holds a Finger child. The Open button is placed at the same spot, y -300.
        Node(Btn(uiBg, "StartBtn", 0, -300).transform, "Finger");
        Btn(uiBg, "Open", 0, -300);
        // Shop and UIReward both keep their text at Word/Content.
        Transform shop = Btn(uiBg, "Shop", 400, 500).transform;
        Txt(Node(shop, "Word").transform, "Content");
        Node(Btn(uiBg, "Achieve", 400, 300).transform, "RedPoint");
        Transform reward = Btn(uiBg, "UIReward", -400, 500).transform;
        Txt(reward, "Time");
        Txt(Node(reward, "Word").transform, "Content");
        Txt(Node(reward, "RewardGold").transform, "Num");
        With<UnityArmatureComponent>(Node(reward, "RewardAnim"));
        // UIReward's selfTran is the button it sits on.
        With<UIReward>(reward.gameObject).selfTran = reward;
        Btn(uiBg, "Save", -400, -600);
        Btn(uiBg, "AD", -400, 300);
        Btn(uiBg, "Set", 400, 800);
        With<UnityArmatureComponent>(Node(uiBg, "MonsterAnim", 0, -800));

        GameObject coastBg = Node(bg.transform, "CoastBg", 0, 0, 1080, 1920);
        With<Image>(coastBg);
        With<BgCtrl>(bg);
        // Bg carries both BgCtrl and Lobby, but Lobby's selfTran is the UIBg panel inside it, not
        // Bg.
        With<Lobby>(bg).selfTran = uiBg;
    }

    static void BuildCoast(Transform canvas)
    {
        GameObject coast = Node(canvas, "CoastCtrl", 0, 0, 1080, 640);
        CoastCtrl ctrl = With<CoastCtrl>(coast);
        // The two coast prefabs come from the factories Register added, in the order Coast0,
        // Coast1. Register must therefore run before this scene is built.
        ctrl.coastObj = new[] { Resources.Load<GameObject>("Prefab/Coast0"), Resources.Load<GameObject>("Prefab/Coast1") };
        // A 10-high strip at y 960, the top edge of the canvas, on the edge layer with a collider.
        GameObject edge = Node(canvas, "CoastEdge", 0, 960, 1080, 10);
        edge.layer = EdgeLayer;
        With<Collider2D>(edge);
    }

    static GameObject CoastTile(string name)
    {
        GameObject tile = Node(null, name, 0, 0, 1080, 640);
        tile.layer = CoastLayer;
        With<Image>(tile);
        With<Collider2D>(tile);
        With<CoastItemCtrl>(tile);
        return tile;
    }

    /// <summary>
    /// One item a lane: name, tag and height in the row; enemies are named Ci*, Ji* or To*. The
    /// centre lane holds coins, props and one oil, the side lanes enemies, coins and oil.
    /// </summary>
    static readonly string[][] rows =
    {
        new[] { "Ci1 Enemy 0", "Gold Gold -200|Gold Gold 0|Gold Gold 200", "Gold Gold 0" },
        new[] { "Gold Gold 0", "GoldHand GoldHand -200|Gold Gold 0|Gold Gold 200", "To1 Enemy 0" },
        new[] { "Ji1 Enemy -200", "Invinclible Invinclible 0", "Oil Oil 0" },
        new[] { "Oil Oil 0", "Quick Quick 0|Gold Gold 200", "Ci2 Enemy 0" },
        new[] { "To2 Enemy 0", "Gold Gold -200|Oil Oil 0|Gold Gold 200", "Oil Oil 200" },
        new[] { "Ji2 Enemy 200", "Gold Gold 0", "To3 Enemy -200" },
    };

    /// <summary>The guide rows Prefab/Obstacle0..7: the items Obstacle.LoadGuideObs looks up, and coins between.</summary>
    static readonly string[][] guideRows =
    {
        new[] { "Ci2 Enemy 0", "Tong1 Enemy -300|GoldHand3 GoldHand 300", "" },
        new[] { "", "Invinclible4 Invinclible -150|Quick5 Quick 150", "" },
        new[] { "", "Gold Gold -200|Gold Gold 0|Gold Gold 200", "" },
        new[] { "", "Gold Gold -200|Gold Gold 0|Gold Gold 200", "" },
        new[] { "", "Gold Gold -200|Gold Gold 0|Gold Gold 200", "" },
        new[] { "", "Gold Gold -200|Gold Gold 0|Gold Gold 200", "" },
        new[] { "", "Oil7 Oil 0", "" },
        new[] { "", "End Untagged -300", "" },
    };

    /// <summary>
    /// Tags of the guide rows by index: rows 0, 1, 6 and 7 get OBS0 to OBS3, and the four coin rows
    /// stay Untagged.
    /// </summary>
    static readonly string[] guideTags = { "OBS0", "OBS1", "Untagged", "Untagged", "Untagged", "Untagged", "OBS2", "OBS3" };

    static GameObject Row(Transform parent, string name, string[] items, string tag, float height, bool active)
    {
        // Each row is 1080 wide and height high. The builders pass 640, or 2400 for the last guide
        // row.
        GameObject row = Node(parent, name, 0, 0, 1080, height, active);
        row.tag = tag;
        for (int i = 0; i < 3; i++)
        {
            Transform lane = Node(row.transform, lanes[i], (i - 1) * 300, 0).transform;
            // Items are split at '|' with empty entries dropped, so a lane string of "" gives an
            // empty lane.
            foreach (string item in items[i].Split('|', System.StringSplitOptions.RemoveEmptyEntries))
            {
                // Each item splits into name, tag and height. For example, "Tong1 Enemy -300"
                // becomes a child Tong1 tagged Enemy at local y -300 in its lane.
                string[] parts = item.Split(' ');
                GameObject go = Node(lane, parts[0], 0, float.Parse(parts[2]));
                go.tag = parts[1];
                With<Image>(go);
                // Only tagged items get a collider, so the End item of the last guide row has
                // none.
                if (parts[1] != "Untagged")
                {
                    With<Collider2D>(go);
                }
            }
        }
        // ObstacleInit is added once all the row's items exist.
        With<ObstacleInit>(row);
        return row;
    }

    static GameObject GuideRow(int index)
    {
        // The last row is tall, so its End item pauses the run before the row asks for a ninth.
        return Row(null, "Obstacle" + index, guideRows[index], guideTags[index], index == 7 ? 2400 : 640, true);
    }

    static Obstacle BuildObstacle(Transform canvas)
    {
        GameObject obstacle = Node(canvas, "Obstacle", 0, 0, 1080, 640);
        for (int i = 0; i < rows.Length; i++)
        {
            // Six rows, Row0 to Row5, all inactive, 640 high and tagged Obstacle. The Obstacle
            // component is added after them.
            Row(obstacle.transform, "Row" + i, rows[i], "Obstacle", 640, false);
        }
        return With<Obstacle>(obstacle);
    }

    static UIRoleCtrl BuildRole(Transform canvas, string name)
    {
        Transform group = Node(canvas, name, 0, -200).transform;
        // The Role child carries the animator, image, collider and RoleCtrl. The group around it
        // carries UIRoleCtrl.
        GameObject role = Node(group, "Role");
        With<Animator>(role);
        Image image = With<Image>(role);
        image.sprite = new Sprite { name = name };
        With<Collider2D>(role);
        RoleCtrl roleCtrl = With<RoleCtrl>(role);
        roleCtrl.hurtCtrl = new RuntimeAnimatorController { name = "Hurt" };
        // preSprite is the same Sprite object as the image's, named after the role.
        roleCtrl.preSprite = image.sprite;
        foreach (string part in new[] { "Invinclible", "Speed", "SpeedInvin", "GoldHand", "HealthInvin" })
        {
            // Five effect images as siblings of Role, all active from the start.
            Img(group, part);
        }
        With<Animator>(Img(group, "Hurt").gameObject);
        Transform getGold = Node(group, "GetGold", 0, 80).transform;
        Img(getGold, "Gold");
        Img(getGold, "Goldx3");
        UIRoleCtrl ctrl = With<UIRoleCtrl>(group.gameObject);
        // Animator controllers in the order Run, Slide, Finish.
        ctrl.animCtrl = new[] { new RuntimeAnimatorController { name = "Run" }, new RuntimeAnimatorController { name = "Slide" }, new RuntimeAnimatorController { name = "Finish" } };
        return ctrl;
    }

    static void BuildMonsterAttack(Transform canvas)
    {
        GameObject attack = Node(canvas, "UIMonsterAttack", 0, -960, 1080, 10);
        for (int i = 0; i < 3; i++)
        {
            Node(attack.transform, lanes[i], (i - 1) * 300, 0);
        }
        // ChaZi and Warn exist only in the Left lane. ChaZi sits 100 below it with the enemy tag
        // and a collider, and Warn sits 250 above it.
        Transform chaZi = Img(attack.transform.Find("Left"), "ChaZi");
        chaZi.localPosition = new Vector3(0, -100, 0);
        chaZi.gameObject.tag = Constant.PROP_ENEMY;
        With<Collider2D>(chaZi.gameObject);
        Img(attack.transform.Find("Left"), "Warn").localPosition = new Vector3(0, 250, 0);
        UIMonsterAttack ctrl = With<UIMonsterAttack>(attack);
        ctrl.selfTran = attack.transform;
        // The end point at 1100 lies above the canvas top, which is at 960.
        ctrl.chaZiEndTrans = Node(canvas, "ChaZiEnd", 0, 1100).transform;
    }

    static UIAsset BuildAsset(Transform canvas)
    {
        GameObject asset = Node(canvas, "UIAsset", 0, 850, 1080, 200);
        // The gold Add button sits inside the Num text (GoldImg/Num/Add). The strength Add button
        // is Num's sibling instead (StrengthImg/Add).
        Text gold = Txt(Node(asset.transform, "GoldImg", -300, 0).transform, "Num");
        Btn(gold.transform, "Add");
        Transform strength = Node(asset.transform, "StrengthImg", 0, 0).transform;
        Txt(strength, "Num");
        Btn(strength, "Add");
        Txt(asset.transform, "DisNum");
        UIAsset ui = With<UIAsset>(asset);
        ui.selfTran = asset.transform;
        return ui;
    }

    static UIAchievement BuildAchievement(Transform canvas)
    {
        Transform panel = Panel(canvas, "UIAchievement");
        // Builds UIBg/Scroll/View/Content, and Return sits under UIBg.
        Node(Node(Node(Node(panel, "UIBg").transform, "Scroll").transform, "View").transform, "Content");
        Btn(panel.Find("UIBg"), "Return");
        UIAchievement ui = With<UIAchievement>(panel.gameObject);
        ui.selfTrans = panel;
        // Both prefabs are looked up when the Game scene is built, from the factories Register
        // added.
        ui.item = Resources.Load<GameObject>("Prefab/AchievementItem");
        ui.AchievementAnim = Resources.Load<GameObject>("Prefab/AchievementAnim");
        return ui;
    }

    static GameObject AchievementItemPrefab()
    {
        GameObject item = Node(null, "AchievementItem", 0, 0, 1000, 200);
        Txt(item.transform, "Content");
        Img(item.transform, "RewardIcon");
        Txt(item.transform, "RewardNum");
        Btn(item.transform, "GetReward");
        Transform progressBg = Img(item.transform, "ProgressBg");
        Img(progressBg, "Progress");
        Transform rate = Node(progressBg, "Rate").transform;
        Txt(rate, "Cur");
        Txt(rate, "Total");
        With<AchievementItem>(item);
        return item;
    }

    static UIAD BuildAD(Transform canvas)
    {
        GameObject holder = Node(canvas, "UIAD");
        // The UIAD holder stays active, and only its Panel, which becomes selfTran, starts hidden.
        // UISet below follows the same pattern.
        Transform panel = Panel(holder.transform, "Panel", false);
        Transform achievement = Node(panel, "AchievementBg").transform;
        Img(achievement, "RewardIcon");
        Txt(achievement, "Num");
        Btn(achievement, "AD");
        Btn(achievement, "GetReward");
        Transform asset = Node(panel, "AssetBg").transform;
        Img(asset, "AssetIcon");
        Txt(asset, "Content");
        Btn(asset, "AD");
        Btn(asset, "Return");
        UIAD ui = With<UIAD>(holder);
        ui.selfTran = panel;
        return ui;
    }

    static UIShop BuildShop(Transform canvas)
    {
        Transform panel = Panel(canvas, "UIShop");
        Btn(panel, "Close");
        GameObject group = Node(panel, "ToggleGroup");
        ToggleGroup toggleGroup = With<ToggleGroup>(group);
        foreach (string name in new[] { "GoldTog", "StrengthTog" })
        {
            GameObject tog = Node(group.transform, name);
            // Both toggles join one group.
            With<Toggle>(tog).group = toggleGroup;
            Img(tog.transform, "Background");
            Img(tog.transform, "Checkmark");
        }
        Node(panel, "GoldPanel");
        Transform strength = Node(panel, "StrengthPanel").transform;
        for (int i = 0; i < 4; i++)
        {
            // Items 0 to 3 sit at y 300, 100, -100 and -300, and each is told its index.
            Transform item = Node(strength, "Item" + i, 0, 300 - i * 200).transform;
            Txt(Node(Node(item, "Shop").transform, "Price").transform, "Num");
            Txt(Btn(item, "Buy").transform, "Num");
            With<ShopItem>(item.gameObject).index = i;
        }
        UIShop ui = With<UIShop>(panel.gameObject);
        ui.selfTran = panel;
        return ui;
    }

    static UISet BuildSet(Transform canvas)
    {
        GameObject holder = Node(canvas, "UISet");
        Transform panel = Panel(holder.transform, "Panel", false);
        Transform setBg = Node(panel, "SetBg").transform;
        Transform sound = Node(setBg, "Sound").transform;
        With<Toggle>(Node(sound, "SoundTog"));
        With<Toggle>(Node(sound, "VoiceTog"));
        Btn(setBg, "Close");
        Txt(setBg, "Info", "操作说明");
        Btn(setBg, "Left");
        Btn(setBg, "Right");
        UISet ui = With<UISet>(holder);
        ui.selfTran = panel;
        return ui;
    }

    static UISettlement BuildSettlement(Transform canvas)
    {
        Transform panel = Panel(canvas, "UISettlement");
        Transform bg = Node(panel, "Bg").transform;
        Btn(bg, "Return");
        Btn(bg, "AD");
        foreach (string name in new[] { "CurNum", "HigNum", "RewardNum" })
        {
            Txt(Node(bg, name).transform, "Num");
        }
        Img(bg, "Reward");
        UISettlement ui = With<UISettlement>(panel.gameObject);
        ui.selfTran = panel;
        return ui;
    }

    static UIFood BuildFood(Transform canvas, Transform[] roles)
    {
        Transform panel = Panel(canvas, "UIFood");
        // Items lives at Root/Items, and the carousel added to it below counts these five
        // children.
        GameObject items = Node(Node(panel, "Root").transform, "Items");
        for (int i = 0; i < 5; i++)
        {
            GameObject item = Node(items.transform, "Item (" + i + ")");
            Img(item.transform, "lock");
            Img(item.transform, "Image");
            Img(item.transform, "Role").GetComponent<Image>().sprite = new Sprite { name = roleNames[i] };
            // Item i's posIndex is i, and its Role sprite bears roleNames[i]. The carousel posts
            // indexes derived from posIndex.
            With<FoodCtrl>(item).posIndex = i;
        }
        // Added after the items, so when it wakes all five children are there, in sibling order
        // Item (0) to Item (4).
        With<CarouselView>(items);
        Btn(panel, "Left", -450, 0);
        Btn(panel, "Right", 450, 0);
        Btn(panel, "Return", -450, 850);
        Transform state = Btn(panel, "State", 0, -500).transform;
        Img(state, "StateImg");
        Txt(Node(state, "GoldState").transform, "Num");
        Txt(Node(panel, "Info", 0, -300).transform, "Text");
        UIFood ui = With<UIFood>(panel.gameObject);
        ui.selfTran = panel;
        ui.roleArray = roles;
        return ui;
    }

    static UIGuide BuildGuide(Transform canvas)
    {
        GameObject guide = Node(canvas, "UIGuide");
        // Seven tips, one each for Guide0 to Guide6. Each step's Guide image starts hidden.
        string[] tips = { "向左滑动", "向右滑动", "金币手", "无敌", "加速", "黄油", "终点" };
        for (int i = 0; i < 7; i++)
        {
            Transform step = Txt(guide.transform, "Guide" + i, tips[i]).transform;
            Img(step, "Guide", false);
        }
        Btn(guide.transform, "Click");
        return With<UIGuide>(guide);
    }

    static UIViewGuide BuildViewGuide(Transform canvas)
    {
        GameObject guide = Node(canvas, "UIViewGuide");
        foreach (string name in new[] { "MaskAll", "MaskOther", "MaskSave" })
        {
            Img(guide.transform, name);
        }
        Btn(guide.transform, "Click");
        // Six tips for Guide0 to Guide5, built after the three masks and the Click button.
        string[] tips = { "资产", "定时奖励", "商店", "成就", "保险柜", "选择食物" };
        for (int i = 0; i < 6; i++)
        {
            Transform step = Txt(guide.transform, "Guide" + i, tips[i]).transform;
            Img(step, "Guide", false);
        }
        return With<UIViewGuide>(guide);
    }
}
