using System;
using System.Collections.Generic;
using System.Reflection;
using DoodleStudio95;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the scenes Desktop, Game and PathDemo in code, as the engine would load them from scene
/// files with their fields set. Art, sounds and animations are named blank placeholders.
/// </summary>
public static class Scenes
{
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    static string[] level;

    /// <summary>Starts the game on the Desktop scene; the Game scene is built from the level's rows.</summary>
    public static void Start(string[] levelRows)
    {
        level = levelRows;
        Engine.pointer = Vector2.zero;
        Engine.Begin(("Desktop", Desktop), ("Game", Game), ("PathDemo", PathDemo));
    }

    public static T Asset<T>(string name) where T : Object, new()
    {
        if (!assets.TryGetValue(name, out Object asset)) assets[name] = asset = new T { name = name };
        return (T)asset;
    }

    /// <summary>Sets a field as the scene file would, private serialized ones included.</summary>
    static void Set(object target, string field, object value)
    {
        Type type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) type = type.BaseType;
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject Make(string name, GameObject parent, Vector3 position, params Type[] components)
    {
        GameObject o = new GameObject(name, components);
        o.transform.SetParent(parent?.transform);
        o.transform.position = position;
        return o;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text label = Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
    {
        Button button = Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void Desktop()
    {
        GameObject canvasObject = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas), typeof(GUIController));
        Canvas canvas = canvasObject.GetComponent<Canvas>();
        canvas.scaleFactor = 2;
        GameObject window = Make("NotesWindow", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Image), typeof(WindowBehavior));
        Set(window.GetComponent<WindowBehavior>(), "canvas", canvas);
        Label("NotesText", window, "Notes");
        Button("CloseButton", window, window.GetComponent<WindowBehavior>().CloseSelf);
        IconBehavior gameIcon = Icon("GameIcon", canvasObject, canvas, "Game", null);
        gameIcon.doubleClickEvent.AddListener(gameIcon.startGame);
        IconBehavior notesIcon = Icon("NotesIcon", canvasObject, canvas, "Notes", window);
        notesIcon.doubleClickEvent.AddListener(notesIcon.openPanel);
        Make("Clock", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Text), typeof(GUIclock));
    }

    static IconBehavior Icon(string name, GameObject parent, Canvas canvas, string label, GameObject panel)
    {
        GameObject o = Make(name, parent, Vector3.zero, typeof(RectTransform), typeof(Image));
        IconBehavior icon = o.AddComponent<IconBehavior>();
        Set(icon, "canvas", canvas);
        icon.defaultSprite = Asset<Sprite>("icon");
        icon.selectedSprite = Asset<Sprite>("icon_selected");
        icon.icon = Make(name + "Image", o, Vector3.zero, typeof(RectTransform), typeof(Image));
        icon.icon.GetComponent<Image>().sprite = icon.defaultSprite;
        icon.text = Label(name + "Label", o, label);
        icon.text.color = new Color(0, 0, 0);
        icon.panel = panel;
        icon.doubleClickEvent = new UnityEngine.Events.UnityEvent();
        return icon;
    }

    static Tilemap Map(string name, GameObject grid) => Make(name, grid, Vector3.zero, typeof(Tilemap)).GetComponent<Tilemap>();

    static void Game()
    {
        Tile stone = Asset<Tile>("stone"), pathStop = Asset<Tile>("path_stop");
        GameObject grid = Make("Grid", null, Vector3.zero, typeof(Grid), typeof(SimplePathFinding2D));
        Tilemap groundMap = Map("Ground", grid), stacksMap = Map("Stacks", grid), overlayMap = Map("Overlays", grid), navMap = Map("Nav", grid);
        SimplePathFinding2D pathFinding = grid.GetComponent<SimplePathFinding2D>();
        pathFinding.navMap = navMap;
        pathFinding.blockTile = pathStop;

        GameObject canvasObject = Make("Canvas", null, Vector3.zero, typeof(RectTransform), typeof(Canvas));
        GameObject hud = Make("HUD", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Image));
        hud.GetComponent<Image>().sprite = Asset<Sprite>("hud_no_stone");
        Text debtText = Label("DebtText", hud);
        GameObject workButton = Make("WorkButton", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Image));
        CanvasUI canvasUI = canvasObject.AddComponent<CanvasUI>();
        Set(canvasUI, "workingButton", workButton.GetComponent<Image>());
        Set(canvasUI, "workingModeOnBtnSprite", Asset<Sprite>("work_on"));
        Set(canvasUI, "workingModeOffBtnSprite", Asset<Sprite>("work_off"));
        Set(canvasUI, "workingModeBtnPressedSprite", Asset<Sprite>("work_pressed"));
        GameObject gameOverScreen = Make("GameOverScreen", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Image));
        Label("GameOverText", gameOverScreen, "GAME OVER - click to play again");

        GameObject letter = Make("Letter", canvasObject, Vector3.zero, typeof(RectTransform), typeof(Animator), typeof(AudioSource));
        AgreementBehavior agreement = letter.AddComponent<AgreementBehavior>();
        agreement.titleText = Label("LetterTitle", letter).gameObject;
        agreement.bodyText = Label("LetterBody", letter).gameObject;
        agreement.letterImage = Make("LetterImage", letter, Vector3.zero, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        agreement.splashImages = new List<Sprite> { Asset<Sprite>("splash_1"), Asset<Sprite>("splash_2") };
        agreement.agreementAudio = letter.GetComponent<AudioSource>();
        agreement.letterSound = Asset<AudioClip>("letter");
        agreement.agreementSound = Asset<AudioClip>("agreement");
        Button("Accept", letter, agreement.AcceptAgreement);
        Button("Decline", letter, agreement.DeclineAgreement);

        GameObject scroll = Make("Scroll", null, Vector3.zero, typeof(SpriteRenderer), typeof(Animator));
        Label("scrollText", scroll);

        GameObject bill = new GameObject("Bill", typeof(RectTransform), typeof(Image), typeof(Animator), typeof(AudioSource));
        BillBehavior billBehavior = bill.AddComponent<BillBehavior>();
        billBehavior.billText = Label("BillText", bill).gameObject;
        billBehavior.billAnimator = bill.GetComponent<Animator>();
        billBehavior.billAudio = bill.GetComponent<AudioSource>();
        billBehavior.billSound = Asset<AudioClip>("bill");
        Engine.MakePrefab(bill);

        GameObject obelisk = new GameObject("Obelisk", typeof(AudioSource));
        obelisk.GetComponent<AudioSource>().clip = Asset<AudioClip>("hum");
        obelisk.GetComponent<AudioSource>().loop = true;
        ObeliskController obeliskController = obelisk.AddComponent<ObeliskController>();
        obeliskController.block = Asset<Tile>("obelisk_base");
        obeliskController.stackBlock = Asset<Tile>("obelisk_pillar");
        obeliskController.capStone = Asset<Tile>("obelisk_cap");
        obeliskController.blockShadow = Asset<Tile>("shadow");
        obeliskController.capShadow = Asset<Tile>("shadow_cap");
        Engine.MakePrefab(obelisk);

        Vector3 start = Vector3.zero;
        List<Vector3> neighbours = new List<Vector3>(), plants = new List<Vector3>();
        int width = 0;
        foreach (string row in level) width = Math.Max(width, row.Length);
        for (int r = 0; r < level.Length; r++)
        {
            for (int c = 0; c < level[r].Length; c++)
            {
                char tile = level[r][c];
                Vector3Int cell = new Vector3Int(c - width / 2, level.Length - 1 - r - level.Length / 2, 0);
                Vector3 centre = new Vector3(cell.x + 0.5f, cell.y + 0.5f, 0);
                if (tile != '.') groundMap.SetTile(cell, tile == 'O' ? Asset<Tile>("foundation_block") : Asset<Tile>("ground"));
                if (tile == 'P') start = centre;
                if (tile == 'N') neighbours.Add(centre);
                if (tile == 'T') plants.Add(centre);
            }
        }

        GameObject player = Make("Player", null, start, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(EdgeCollider2D), typeof(AudioSource));
        player.tag = "Player";
        player.GetComponent<SpriteRenderer>().sprite = Asset<Sprite>("carried_stone");
        player.GetComponent<SpriteRenderer>().enabled = false;
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        PlayerController playerController = player.AddComponent<PlayerController>();
        playerController.pivotObject = Make("PlayerSprite", player, start, typeof(SpriteRenderer), typeof(DoodleAnimator));
        playerController.shadow = Make("PlayerShadow", player, start, typeof(SpriteRenderer));
        playerController.block = stone;
        playerController.groundMap = groundMap;
        playerController.stackMap = stacksMap;
        playerController.navMap = navMap;
        playerController.stoneGetSound = Asset<AudioClip>("stone_get");
        playerController.stonePutSound = Asset<AudioClip>("stone_put");
        playerController.windSound = Asset<AudioClip>("wind");
        playerController.nopeSound = Asset<AudioClip>("nope");
        playerController.footstepSound = Asset<AudioClip>("footsteps");
        playerController.animFrontRight = Asset<DoodleAnimationFile>("walk_front_right");
        playerController.animBackRight = Asset<DoodleAnimationFile>("walk_back_right");
        playerController.hud = hud;
        playerController.debtText = debtText;
        playerController.hudHasStone = Asset<Sprite>("hud_has_stone");
        playerController.hudNoStone = Asset<Sprite>("hud_no_stone");
        Set(playerController, "movementSpeed", 4f);

        GameObject camera = Make("Main Camera", null, start + new Vector3(0, 0, -10), typeof(Camera), typeof(CameraController));
        camera.tag = "MainCamera";

        GameObject cursor = Make("Cursor", null, Vector3.zero, typeof(SpriteRenderer));
        GridCursor gridCursor = cursor.AddComponent<GridCursor>();
        gridCursor.playerObject = player;
        gridCursor.groundMap = groundMap;
        gridCursor.stackMap = stacksMap;
        gridCursor.navMap = navMap;
        gridCursor.cursorIcon = cursor;
        gridCursor.walkSprite = Asset<Sprite>("Walk");
        gridCursor.grabSprite = Asset<Sprite>("Grab");
        gridCursor.buildSprite = Asset<Sprite>("Build");
        gridCursor.questionSprite = Asset<Sprite>("Question");
        gridCursor.notAllowedSprite = Asset<Sprite>("NotAllowed");
        Set(gridCursor, "tileHighlight", Make("TileHighlight", cursor, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());

        GameObject controller = Make("GameController", null, Vector3.zero, typeof(GridFunctions), typeof(ObeliskManager), typeof(Timer));
        Set(controller.GetComponent<GridFunctions>(), "groundMap", groundMap);
        GameController gameController = controller.AddComponent<GameController>();
        gameController.gameOverScreen = gameOverScreen;
        gameController.groundMap = groundMap;
        gameController.stacksMap = stacksMap;
        gameController.overlayMap = overlayMap;
        gameController.navMap = navMap;
        gameController.block = obeliskController.block;
        gameController.stackBlock = obeliskController.stackBlock;
        gameController.capstone = obeliskController.capStone;
        gameController.pathStop = pathStop;
        gameController.domainPatterns = new[] { Asset<Tile>("domain_1"), Asset<Tile>("domain_2") };
        gameController.obelisk = obelisk;
        gameController.player = player;
        ObeliskManager obeliskManager = controller.GetComponent<ObeliskManager>();
        obeliskManager.billObject = bill;
        obeliskManager.screenCanvas = canvasObject;
        Timer timer = controller.GetComponent<Timer>();
        timer.cycleTime = 60;
        timer.timerText = Label("TimerText", canvasObject);
        timer.useEventTimer = true;
        timer.TimerTickEvent = new UnityEngine.Events.UnityEvent();
        timer.TimerTickEvent.AddListener(obeliskManager.AggregateDebt);
        timer.TimerCycleEvent = new UnityEngine.Events.UnityEvent();
        timer.TimerCycleEvent.AddListener(playerController.MarkDebtsDelinquent);
        timer.TimerCycleEvent.AddListener(obeliskManager.SendBills);

        foreach (Vector3 position in neighbours)
        {
            GameObject neighbour = Make("Neighbor", null, position, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource));
            neighbour.GetComponent<Rigidbody2D>().gravityScale = 0;
            neighbour.GetComponent<BoxCollider2D>().isTrigger = true;
            neighbour.GetComponent<BoxCollider2D>().size = new Vector2(3, 3);
            NeighborBehavior neighbor = neighbour.AddComponent<NeighborBehavior>();
            neighbor.groundMap = groundMap;
            neighbor.shadow = Make("NeighborShadow", neighbour, position, typeof(SpriteRenderer));
            neighbor.message = "The obelisks took my land, stone by stone.";
            neighbor.wordBubble = Make("WordBubble", neighbour, position, typeof(SpriteRenderer), typeof(Animator));
            neighbor.bubbleMessage = Label("BubbleMessage", neighbor.wordBubble).gameObject;
            neighbor.wordBubble.SetActive(false);
            neighbor.lamentSound = Asset<AudioClip>("lament");
            Set(neighbor, "interactionColliders", new List<Collider2D> { neighbour.GetComponent<BoxCollider2D>() });
        }
        foreach (Vector3 position in plants)
        {
            PlantController plant = Make("Plant", null, position, typeof(SpriteRenderer), typeof(DoodleAnimator)).AddComponent<PlantController>();
            plant.doodles = new List<DoodleAnimationFile> { Asset<DoodleAnimationFile>("plant_sway"), Asset<DoodleAnimationFile>("plant_bloom") };
        }
    }

    static void PathDemo()
    {
        GameObject camera = Make("Main Camera", null, new Vector3(0, 0, -10), typeof(Camera));
        camera.tag = "MainCamera";
        GameObject grid = Make("Grid", null, Vector3.zero, typeof(Grid), typeof(SimplePathFinding2D));
        SimplePathFinding2D pathFinding = grid.GetComponent<SimplePathFinding2D>();
        pathFinding.navMap = Map("Nav", grid);
        pathFinding.blockTile = Asset<Tile>("path_stop");
        for (int y = -3; y <= 3; y++) pathFinding.navMap.SetTile(new Vector3Int(2, y, 0), pathFinding.blockTile);
        GameObject peter = Make("Peter", null, new Vector3(0.5f, 0.5f, 0), typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(Peter));
        peter.GetComponent<Rigidbody2D>().gravityScale = 0;
        peter.GetComponent<Peter>().navGrid = grid;
        Make("Mouse", null, Vector3.zero, typeof(Mouse));
    }
}
