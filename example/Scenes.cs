// The scenes of the game, built in code as Unity would load them from scene files: the boot scene
// with the persistent menu, and the levels "1" to "4".
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    public const string Boot = "boot";

    /// <summary>The menu buttons of the boot scene, shown or hidden.</summary>
    public static Button[] Buttons { get; private set; }

    public static void AddAll()
    {
        Host.AddScene(Boot, BuildBoot);
        Host.AddScene("1", BuildLevel1);
        Host.AddScene("2", BuildLevel2);
        Host.AddScene("3", BuildLevel3);
        Host.AddScene("4", BuildLevel4);
    }

    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.layer = layer;
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static T Renderer<T>(GameObject go, string material) where T : Renderer, new()
    {
        T renderer = go.AddComponent<T>();
        renderer.sharedMaterial = Resources.Load("Materials/" + material, typeof(Material)) as Material;
        return renderer;
    }

    static BoxCollider Box(GameObject go, float width, float height)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, 1);
        return box;
    }

    static void Turn(GameObject go, float degrees) => go.transform.localEulerAngles = new Vector3(0, 0, degrees);

    // ---- Boot scene -------------------------------------------------------------------------

    static void BuildBoot()
    {
        GameObject camera = Make("BootCamera", null, 0, 0, "MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<ColorChanger>();

        GameObject root = Make("UI", null);
        root.AddComponent<UIScript>();
        LevelManager levelManager = root.AddComponent<LevelManager>();
        ads ads = root.AddComponent<ads>();

        Button menu = UiButton("Menu", root);
        menu.onClick.AddListener(menu.gameObject.AddComponent<MenuToggle>().TurnMenuOn);
        Button next = UiButton("Next", root);
        LevelChanger nextChanger = next.gameObject.AddComponent<LevelChanger>();
        nextChanger.isNext = true;
        next.onClick.AddListener(nextChanger.ChangeLevel);
        Button previous = UiButton("Previous", root);
        LevelChanger previousChanger = previous.gameObject.AddComponent<LevelChanger>();
        previous.onClick.AddListener(previousChanger.ChangeLevel);
        Button sound = UiButton("Sound", root);
        sound.gameObject.AddComponent<Image>();
        sound.onClick.AddListener(sound.gameObject.AddComponent<SoundButton>().Change);
        Button privacy = UiButton("Privacy", root);
        privacy.onClick.AddListener(ads.yszc);
        Button service = UiButton("CustomerService", root);
        service.onClick.AddListener(ads.kfxx);
        Button rate = UiButton("Rate", root);
        Rate rateScript = rate.gameObject.AddComponent<Rate>();
        rateScript.PlayStoreRateId = "YOUR_APP_ID";
        rate.onClick.AddListener(rateScript.Open);
        Button more = UiButton("More", root);
        more.onClick.AddListener(more.gameObject.AddComponent<More>().Open);

        GameObject fader = Make("Fader", root.transform);
        Make("EventSystem", root.transform).AddComponent<EventSystem>();

        levelManager.menuToggle = menu.transform;
        levelManager.nextButton = next.transform;
        levelManager.prievButton = previous.transform;
        levelManager.soundButton = sound.transform;
        levelManager.PrivacyPolicyButton = privacy.transform;
        levelManager.CustomerServiceButton = service.transform;
        levelManager.rateButton = rate.transform;
        levelManager.moreButton = more.transform;
        levelManager.fader = fader.AddComponent<Image>();
        levelManager.levelChangers = new[] { nextChanger, previousChanger };
        ads.kfxxbtn = service.gameObject;
        Buttons = new[] { menu, next, previous, sound, privacy, service, rate, more };
    }

    static Button UiButton(string name, GameObject root) => Make(name, root.transform).AddComponent<Button>();

    // ---- Level parts ------------------------------------------------------------------------

    /// <summary>Camera, Game_Manager, solution and pattern managers, a highlight and the board's walls.</summary>
    static void Board(float halfWidth, float halfHeight)
    {
        GameObject camera = Make("Camera", null, 0, 0, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>().orthographicSize = 10;
        camera.AddComponent<ColorChanger>();
        Make("GameManager", null).AddComponent<Game_Manager>();
        GameObject solution = Make("Solution", null);
        solution.AddComponent<SolutionManager>();
        solution.AddComponent<PatternManager>();
        Make("Highlight", null, 0, 0, "Highlight").AddComponent<SpriteRenderer>();

        // Wall cells sit on whole units; each box is 0.9 thick, as a block's own walls are.
        Box(Make("BoardWallTop", null, 0, halfHeight, "Wall"), 2 * halfWidth + 1, 0.9f);
        Box(Make("BoardWallBottom", null, 0, -halfHeight, "Wall"), 2 * halfWidth + 1, 0.9f);
        Box(Make("BoardWallLeft", null, -halfWidth, 0, "Wall"), 0.9f, 2 * halfHeight + 1);
        Box(Make("BoardWallRight", null, halfWidth, 0, "Wall"), 0.9f, 2 * halfHeight + 1);
    }

    /// <summary>A wall cell of the board, standing alone.</summary>
    static GameObject Gate(string name, float x, float y)
    {
        GameObject gate = Make(name, null, x, y, "Wall");
        Box(gate, 0.9f, 0.9f);
        return gate;
    }

    /// <summary>
    /// A horizontal block of whole cells centred on (x, y): the picking collider, its look, a shadow
    /// and a wall for each side.
    /// </summary>
    static ElementManager Block(string name, float x, float y, int length, bool blocker = false)
    {
        GameObject block = Make(name, null, x, y);
        ElementManager element = block.AddComponent<ElementManager>();
        if (blocker) block.AddComponent<BlockerManager>().blockerPattern = 12;
        Box(block, length, 1).gameObject.layer = 8;
        Renderer<MeshRenderer>(Make("LookMesh", block.transform), "White_Box");
        GameObject shadow = Make("Shadow", block.transform, 0, 0, "Shadow");
        shadow.AddComponent<SpriteRenderer>();
        shadow.AddComponent<ShadowManager>();

        float end = (length - 1) / 2f;
        Wall(block, Direction.Up, 0, 0, length);
        Wall(block, Direction.Down, 0, 0, length);
        Wall(block, Direction.Left, -end, 90, 1);
        Wall(block, Direction.Right, end, 90, 1);
        return element;
    }

    static void Wall(GameObject block, Direction side, float x, float angle, float length)
    {
        GameObject wall = Make("Wall" + side, block.transform, x, 0, "Wall");
        wall.transform.localScale = new Vector3(length, 1, 1);
        Turn(wall, angle);
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<WallManager>().side = side;
    }

    static CorridorManager Corridor(ElementManager block)
    {
        GameObject corridor = Make("Corridor", block.transform);
        CorridorManager manager = corridor.AddComponent<CorridorManager>();
        GameObject lines = Make("Lines", corridor.transform);
        lines.AddComponent<LinesManager>();
        Renderer<MeshRenderer>(Make("Line", lines.transform), "Line_Blue");
        return manager;
    }

    static void Pin(CorridorManager corridor, float x)
    {
        GameObject pin = Make("Pin", corridor.transform, x, 0);
        pin.AddComponent<PinManager>();
        Renderer<MeshRenderer>(pin, "Pins");
        GameObject mesh = Make("Mesh", pin.transform);
        mesh.AddComponent<InsidePin>();
        Renderer<MeshRenderer>(mesh, "Pins");
        Make("Sprite", mesh.transform).AddComponent<SpriteRenderer>();
        Make("Particles", pin.transform).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// The slot's end walls and a hole, under the block's "Inside" part. The hole's box lies on the
    /// far side of its cell from the pin, so a pin that comes from the right drops when it is over it.
    /// </summary>
    static void Slot(ElementManager block, float leftEnd, float rightEnd, float hole)
    {
        GameObject inside = Make("Inside", block.transform);
        Box(Make("InsideWallLeft", inside.transform, leftEnd, 0, "Inside_Wall", 13), 0.1f, 0.9f);
        Box(Make("InsideWallRight", inside.transform, rightEnd, 0, "Inside_Wall", 13), 0.1f, 0.9f);
        Box(Make("Hole", Make("HoleFrame", inside.transform, hole).transform, -0.3f, 0, "Hole"), 0.5f, 0.5f);
    }

    /// <summary>A corridor's connector, facing the neighbour at the given angle (0 is up).</summary>
    static void Connector(CorridorManager corridor, float x, float angle)
    {
        GameObject connector = Make("Connector", corridor.transform, x, 0, "Untagged", 9);
        Turn(connector, angle);
        Box(connector, 0.5f, 0.5f);
        connector.AddComponent<Connector>();
    }

    static PatternChecker Pattern(CorridorManager corridor, string number, float x, params float[] connectorAngles)
    {
        GameObject piece = Make("Pattern", corridor.transform, x, 0);
        PatternChecker checker = piece.AddComponent<PatternChecker>();
        checker.patternNumber = number;
        foreach (float angle in connectorAngles)
        {
            GameObject connector = Make("PatternConnector", piece.transform, 0, 0, "Untagged", 12);
            Turn(connector, angle);
            Box(connector, 0.5f, 0.5f);
            connector.AddComponent<PatternConnector>();
        }
        return checker;
    }

    /// <summary>A five-cell block whose pin, at its right end, drops two cells into a slide right.</summary>
    static CorridorManager SlidingBlock(string name, float x, float y, bool blocker = false)
    {
        ElementManager block = Block(name, x, y, 5, blocker);
        CorridorManager corridor = Corridor(block);
        Pin(corridor, 2);
        Slot(block, -2.5f, 2.5f, 0);
        return corridor;
    }

    /// <summary>A button part that sinks when pressed, on an outside button or a switch.</summary>
    static void ButtonPart(Transform parent) => Make("Button", parent).AddComponent<button>();

    static void Cable(string name, float x, float y, GameObject wall, Vector3 offset)
    {
        GameObject cable = Make(name, null, x, y, "Untagged", 14);
        Box(cable, 0.5f, 0.5f);
        WallSwitcher switcher = cable.AddComponent<WallSwitcher>();
        switcher.wall = wall.transform;
        switcher.offset = offset;
    }

    // ---- Levels -----------------------------------------------------------------------------

    /// <summary>Level 1: one block; left it shakes, right it slides 4, dropping its pin on the way.</summary>
    public static void BuildLevel1()
    {
        Board(5, 4);
        SlidingBlock("Block", -2, 0);
    }

    /// <summary>
    /// Level 2: A and B each slide right and light; stacked, their connectors join and their pattern
    /// pieces spell 12, which unblocks the blocker C; C slides right to win. D turns when tapped.
    /// </summary>
    static void BuildLevel2()
    {
        Board(5, 4);
        CorridorManager a = SlidingBlock("A", -2, 2);
        Connector(a, 2, 180);
        Pattern(a, "1", 2, 180);
        CorridorManager b = SlidingBlock("B", -2, 1);
        Connector(b, 2, 0);
        Pattern(b, "2", 2, 0);
        SlidingBlock("C", -2, -2, true);

        ElementManager d = Block("D", 3, -3, 1);
        d.isRotator = true;
        CorridorManager corridor = Corridor(d);
        corridor.startingTurnedOn = true;
        Pin(corridor, 0);
        Pattern(corridor, "5", 0);
    }

    /// <summary>
    /// Level 3: gates G1 and G2 hold block E. S's switch opens G1 through its cable, the outside
    /// switch opens G2; then E slides right and wins. The outside rotate button turns F.
    /// </summary>
    static void BuildLevel3()
    {
        Board(5, 4);
        SlidingBlock("E", -2, 2);
        GameObject gate1 = Gate("G1", 1, 2);
        GameObject gate2 = Gate("G2", 2, 2);

        ElementManager s = Block("S", -4, -2, 1);
        GameObject switchButton = Make("Switch", s.transform);
        switchButton.AddComponent<SwitchButton>().up = true;
        ButtonPart(switchButton.transform);
        Cable("Cable1", -4, 0, gate1, new Vector3(0, 1, 0));

        GameObject outsideSwitch = Make("OutsideSwitch", null, 3, 0);
        Box(outsideSwitch, 1, 1);
        outsideSwitch.AddComponent<SwitchButtonOutsider>().up = true;
        ButtonPart(outsideSwitch.transform);
        Cable("Cable2", 3, 1, gate2, new Vector3(0, 1, 0));

        ElementManager f = Block("F", 0, -2, 1);
        f.canRotateAll = true;
        Corridor(f);

        GameObject outsideRotate = Make("OutsideRotate", null, 3, -3);
        Box(outsideRotate, 1, 1);
        outsideRotate.AddComponent<RotateButtonOutsider>();
        ButtonPart(outsideRotate.transform);
        Box(Make("BigCollider", outsideRotate.transform, 0, 0, "Untagged", 15), 1.8f, 1.8f);
    }

    /// <summary>Level 4, the last: level 1's layout again, and the end text that its win fades in.</summary>
    static void BuildLevel4()
    {
        BuildLevel1();
        GameObject endText = Make("EndText", null);
        endText.AddComponent<Text>().color = new Color(1, 1, 1, 0);
        endText.AddComponent<EndText>();
    }
}
