// Builds what the game's scene file would hold: the GameController object with every prefab its
// scripts name, the background, the HUD objects and the tool canvas. Art is blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CompleteProject;

/// <summary>
/// Builds the scene in code: the GameController object and its components, the HUD objects, and
/// every prefab template the controller and its canvases refer to. Engine.makingPrefabs marks
/// template objects, and Engine.Awaken runs only once all references are assigned.
/// </summary>
static class Scene
{
    static Sprite Art(string name, float width = 1)
    {
        // A placeholder sprite carries only a name and a rect. Its width encodes the sprite's size
        // in units, and its height is always 1.
        return new Sprite { name = name, rect = new Rect(0, 0, width, 1) };
    }

    static GameObject Obj(string name, Transform parent, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // SetParent with false keeps local position, rotation and scale, so children are laid out
        // relative to their parent. A null parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject go = Obj(name, parent, typeof(RectTransform));
        // Inactive UI objects are built normally but start hidden until something activates them.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, bool active = true, string text = "")
    {
        Text t = Ui(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A button with its image and a label named after it; its click calls method on target.</summary>
    static Button Btn(string name, Transform parent, Object target = null, string method = null, object argument = null, bool active = true)
    {
        GameObject go = Ui(name, parent, active);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        // The label child has the same name as the button, and the settings panel later rewrites
        // some of these labels by looking up the Text in the button's children.
        Label(name, go.transform);
        // A listener is attached only when a method name is given. Buttons created without one do
        // nothing until a script wires them up, and the optional argument is passed along with the
        // target and method.
        if (method != null) b.onClick.AddPersistentListener(target, method, argument);
        return b;
    }

    static T Prefab<T>(string name, System.Func<GameObject, T> build, bool ui = false)
    {
        // The flag stays on while build runs, so the root and everything build adds are created as
        // template objects. It is switched off again before returning.
        Engine.makingPrefabs = true;
        GameObject root = ui ? Ui(name, null) : Obj(name, null);
        T result = build(root);
        Engine.makingPrefabs = false;
        return result;
    }

    /// <summary>
    /// Makes a template named and tagged by tag. A circle's radius is half of size.x, so 0.3 gives
    /// 0.15, while a box uses the whole size. Each element gets its own physics material.
    /// </summary>
    static GameObject Element(string tag, Vector2 size, bool circle, bool trigger = false, float mass = 0, float bounciness = 0)
    {
        GameObject go = Obj(tag, null);
        go.tag = tag;
        go.AddComponent<SpriteRenderer>().sprite = Art(tag, size.x);
        Collider2D col;
        if (circle) {
            CircleCollider2D c = go.AddComponent<CircleCollider2D>();
            c.radius = size.x / 2;
            col = c;
        } else {
            BoxCollider2D b = go.AddComponent<BoxCollider2D>();
            b.size = size;
            col = b;
        }
        col.isTrigger = trigger;
        col.sharedMaterial = new PhysicsMaterial2D { bounciness = bounciness };
        // Only elements given a mass become dynamic: they get a body plus the drag and
        // last-velocity scripts, all with the same drag settings. Mass 0 leaves the element
        // without a Rigidbody2D.
        if (mass > 0) {
            go.AddComponent<Rigidbody2D>().mass = mass;
            DragDynamicScript drag = go.AddComponent<DragDynamicScript>();
            drag.distance = 0.005f;
            drag.dampingRatio = 0.5f;
            drag.frequency = 5;
            go.AddComponent<VelocityLastFrameScript>();
        }
        return go;
    }

    static EditKinematicScript Kinematic(GameObject go, bool canBeRotated, float minScale = 1, float maxScale = 1, float distance = 0.5f)
    {
        // Every editable element can be dragged. The default scale range of 1 to 1 means it cannot
        // be resized, and the 0.2 UI-circle offset is the same for all.
        EditKinematicScript e = go.AddComponent<EditKinematicScript>();
        e.canBeDragged = true;
        e.canBeRotated = canBeRotated;
        e.minScale = minScale;
        e.maxScale = maxScale;
        e.standartDistanceToUICircle = distance;
        e.offsetForUICircle = 0.2f;
        return e;
    }

    static GameObject Platform(string tag)
    {
        // A platform is a static 1 × 0.15 box. Its four sprite sizes, with widths 0.5, 1, 1.5 and
        // 2, each have a matching shadow sprite drawn by the "shadow" child. It can be rotated and
        // scaled from 0.5 to 2.5.
        GameObject go = Element(tag, new Vector2(1f, 0.15f), false);
        PlatformResizeScript p = go.AddComponent<PlatformResizeScript>();
        p.smallSprite = Art(tag + "Small", 0.5f);
        p.normalSprite = Art(tag + "Normal", 1f);
        p.largeSprite = Art(tag + "Large", 1.5f);
        p.veryLargeSprite = Art(tag + "VeryLarge", 2f);
        p.smallShadowSprite = Art(tag + "SmallShadow", 0.5f);
        p.normalShadowSprite = Art(tag + "NormalShadow", 1f);
        p.largeShadowSprite = Art(tag + "LargeShadow", 1.5f);
        p.veryLargeShadowSprite = Art(tag + "VeryLargeShadow", 2f);
        p.standartDistanceToUICircle = 0.5f;
        p.shadowObj = Obj("shadow", go.transform, typeof(SpriteRenderer));
        Kinematic(go, true, 0.5f, 2.5f);
        return go;
    }

    public static void Build()
    {
        // Build order: controller and its components, HUD objects, then templates, with
        // Engine.Awaken last, so that every field is assigned before the scripts wake.
        Engine.loading = true;
        GameObject gcObj = Obj("GameController", null);
        GameController gc = gcObj.AddComponent<GameController>();
        gcObj.AddComponent<Purchaser>();
        gcObj.AddComponent<GMA>();
        gc.googleAnalytics = gcObj.AddComponent<GoogleAnalyticsV4>();
        gc.googleAnalytics.bundleVersion = "1.0";
        // Both lists start empty rather than null.
        gc.gameObjects = new List<GameObject>();
        gc.iceBlocksShatteredList = new List<GameObject>();
        gc.UIgreenButtonTexture = Art("greenButton");
        gc.UIredButtonTexture = Art("redButton");
        gc.UIgoldButtonTexture = Art("goldButton");
        gc.UIgreenButtonElementTexture = Art("greenElementButton");
        gc.UIgoldButtonElementTexture = Art("goldElementButton");
        // gc.brushColor must be set before BuildEditorPrefabs, which copies it into the brush
        // button's colour image.
        gc.brushColor = new Color(0.2f, 0.6f, 1f, 1f);
        gc.manualGravityY = -9.8f;

        GameObject background = Obj("Background", null);
        // The background sits on layer 8, like the element trigger children, as an 8.4 × 5 trigger
        // box that the controller holds as gc.background.
        background.layer = 8;
        BoxCollider2D bgCollider = background.AddComponent<BoxCollider2D>();
        bgCollider.size = new Vector2(8.4f, 5f);
        bgCollider.isTrigger = true;
        gc.background = bgCollider;

        // The toast starts hidden. Its text is a child that is also named "Toast", next to an
        // image child.
        GameObject toastObj = Ui("Toast", null, false);
        gc.toast = toastObj.AddComponent<Toast>();
        Ui("ToastImage", toastObj.transform).AddComponent<Image>();
        gc.toast.text = Label("Toast", toastObj.transform);
        // The message text, the FPS counter and the version label all start hidden. The message
        // and FPS objects carry their Text on the same object as their script.
        GameObject messageObj = Ui("MessageText", null, false);
        gc.messageText = messageObj.AddComponent<MessageText>();
        gc.messageText.text = messageObj.AddComponent<Text>();
        gc.FPSCounter = Ui("FPSCounter", null, false);
        gc.FPSCounter.AddComponent<Text>();
        gc.FPSCounter.AddComponent<HUDFPS>();
        gc.versionText = Label("versionText", null, false);
        gc.ToolCanvas = Ui("ToolCanvas", null);

        // The element templates are built first, then the editor canvas and file browser, then the
        // menu and the other panels.
        BuildElements(gc);
        BuildEditorPrefabs(gc);
        BuildMenuPrefabs(gc);
        Engine.Awaken();
    }

    static void BuildElements(GameController gc)
    {
        // The flag covers the whole method, so helper objects that are not assigned to the
        // controller, such as the explosion and the shattered ice, are templates too.
        Engine.makingPrefabs = true;
        // Only these three elements are dynamic, with masses 2, 3 and 0.5 and bounciness 0.1, 0.2
        // and 0.8. The tennis ball bounces most and the bronze ball is heaviest.
        gc.prefabBoxElement = Element("box", new Vector2(0.3f, 0.3f), false, false, 2f, 0.1f);
        gc.prefabBronzeBallElement = Element("bronzeBall", new Vector2(0.3f, 0.3f), true, false, 3f, 0.2f);
        gc.prefabBronzeBallElement.AddComponent<BronzeBall>();
        gc.prefabTennisBallElement = Element("tennisBall", new Vector2(0.3f, 0.3f), true, false, 0.5f, 0.8f);
        gc.prefabTennisBallElement.AddComponent<TennisBallScript>();

        // These round elements have no mass, so they stay fixed, and they can be dragged but not
        // rotated or scaled. The bounce circle gets bounciness 1.
        gc.prefabAirBallElement = Element("airBall", new Vector2(0.6f, 0.6f), true);
        Kinematic(gc.prefabAirBallElement, false);
        gc.prefabBounceCircleElement = Element("bounceCircle", new Vector2(0.6f, 0.6f), true, false, 0, 1f);
        Kinematic(gc.prefabBounceCircleElement, false);
        gc.prefabEnergeticBallElement = Element("energeticBall", new Vector2(0.6f, 0.6f), true);
        Kinematic(gc.prefabEnergeticBallElement, false);
        // Start and finish are trigger circles, so bodies pass through them instead of colliding.
        gc.prefabStartElement = Element("start", new Vector2(0.5f, 0.5f), true, true);
        Kinematic(gc.prefabStartElement, false);
        gc.prefabFinishElement = Element("finish", new Vector2(0.5f, 0.5f), true, true);
        gc.prefabFinishElement.AddComponent<FinishScript>();
        Kinematic(gc.prefabFinishElement, false);

        // The explosion template is held only by the fire ball script, and its animation lasts 0.5
        // s.
        GameObject explosion = Obj("explosion", null, typeof(SpriteRenderer));
        explosion.tag = "explosion";
        explosion.AddComponent<ExplosionScript>().explosionAnimation = new AnimationClip { length = 0.5f };
        gc.prefabFireBallElement = Element("fireBall", new Vector2(0.4f, 0.4f), true);
        gc.prefabFireBallElement.AddComponent<FireBallScript>().explosion = explosion;
        Kinematic(gc.prefabFireBallElement, false);

        gc.prefabCrossElement = Element("cross", new Vector2(1f, 0.15f), false);
        // Element adds no Rigidbody2D when the mass is 0, so the cross gets a kinematic one
        // explicitly.
        gc.prefabCrossElement.AddComponent<Rigidbody2D>().isKinematic = true;
        Kinematic(gc.prefabCrossElement, false, 0.5f, 2.5f);
        Cross cross = gc.prefabCrossElement.AddComponent<Cross>();
        cross.crossBackgroundObject = Obj("crossBackground", gc.prefabCrossElement.transform, typeof(SpriteRenderer));
        cross.rotationSpeed = 90;
        cross.minSpeed = 20;
        cross.maxSpeed = 200;
        cross.incrementSpeedStep = 10;

        gc.prefabGeneratorElement = Element("generator", new Vector2(0.4f, 0.4f), false);
        GeneratorScript generator = gc.prefabGeneratorElement.AddComponent<GeneratorScript>();
        // This spawn list points at the box and tennis ball templates, so those must be built
        // above. The spawn point sits 0.5 units above the generator's centre.
        generator.spawnObjects = new GameObject[] { gc.prefabBoxElement, gc.prefabTennisBallElement };
        generator.spawnPoint = Obj("spawnPoint", gc.prefabGeneratorElement.transform);
        generator.spawnPoint.transform.localPosition = new Vector3(0, 0.5f, 0);
        generator.delayForClickInSeconds = 0.5f;
        Kinematic(gc.prefabGeneratorElement, true);

        GameObject shattered = Obj("iceBlockShattered", null);
        shattered.AddComponent<IceBlockShatteredScript>().iceBlockDissapearAnimation = new AnimationClip { length = 1f };
        // Three small dynamic ice pieces at local x = -0.33, 0 and 0.33. Each is made at the root
        // by Element and then reparented, keeping its local values.
        for (int i = -1; i <= 1; i++) {
            GameObject piece = Element("iceBlockSmall", new Vector2(0.3f, 0.12f), false, false, 0.3f);
            piece.transform.SetParent(shattered.transform, false);
            piece.transform.localPosition = new Vector3(i * 0.33f, 0, 0);
        }
        gc.prefabIcePlatformElement = Element("icePlatform", new Vector2(1f, 0.12f), false);
        IceBlockScript ice = gc.prefabIcePlatformElement.AddComponent<IceBlockScript>();
        // kineticEnergyBreak is set to 2, and the shattered template is attached as the ice
        // platform's replacement object.
        ice.kineticEnergyBreak = 2f;
        ice.iceBlockShatteredObj = shattered;
        Kinematic(gc.prefabIcePlatformElement, true);

        // The two platforms differ only in tag and sprite names.
        gc.prefabWoodPlatformElement = Platform("platformWood");
        gc.prefabStonePlatformElement = Platform("platformStone");
        // Both speed lines are triggers. Only the orange one gets a script, with a force magnitude
        // of 20.
        gc.prefabSpeedLineElement = Element("speedLine", new Vector2(1f, 0.3f), false, true);
        Kinematic(gc.prefabSpeedLineElement, true);
        gc.prefabSpeedLineOrangeElement = Element("speedLineOrange", new Vector2(1f, 0.3f), false, true);
        gc.prefabSpeedLineOrangeElement.AddComponent<SpeedLineOrangeScript>().forceMagnitude = 20f;
        Kinematic(gc.prefabSpeedLineOrangeElement, true);

        // Trigger children lie on layer 8, which touches never hit, so a tap reaches the element.
        gc.prefabTeleportElement = Element("teleport", new Vector2(0.5f, 0.5f), true, true);
        gc.prefabTeleportElement.AddComponent<Animator>();
        // The ring is white with alpha 0. Because show skips only pure-white sprites, a teleport
        // line lists this ring's colour while the ring is active.
        Obj("whiteRing", gc.prefabTeleportElement.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        GameObject teleportTrigger = Obj("triggerObject", gc.prefabTeleportElement.transform);
        teleportTrigger.layer = 8;
        teleportTrigger.AddComponent<CircleCollider2D>().radius = 0.1f;
        // This marks as a trigger the collider added on the line above.
        teleportTrigger.GetComponent<CircleCollider2D>().isTrigger = true;
        teleportTrigger.AddComponent<TeleportScript>();
        Kinematic(gc.prefabTeleportElement, false);

        // The gate is assembled by hand rather than with Element, so its root has no collider or
        // sprite. Only the parts, tagged "gatePart", collide.
        GameObject gate = Obj("gate", null);
        gate.tag = "gate";
        gate.AddComponent<GateScript>();
        string[] parts = { "gateEnergeticPart", "gateSidePartUp", "gateSidePartDown" };
        for (int i = 0; i < parts.Length; i++) {
            GameObject part = Obj(parts[i], gate.transform, typeof(SpriteRenderer));
            part.tag = "gatePart";
            // The energetic part is a 0.1 × 1.6 bar at the centre, and the 0.2 × 0.2 side parts
            // sit at y = ±0.8, which is half of 1.6, so they cap the bar's ends.
            part.AddComponent<BoxCollider2D>().size = i == 0 ? new Vector2(0.1f, 1.6f) : new Vector2(0.2f, 0.2f);
            part.transform.localPosition = new Vector3(0, i == 0 ? 0 : (i == 1 ? 0.8f : -0.8f), 0);
        }
        // The UI-circle distance of 0.8 equals the bar's half-length.
        Kinematic(gate, true, 0.5f, 2.5f, 0.8f);
        gc.prefabEnergeticDoorElement = gate;

        gc.prefabEnergeticDoorButtonElement = Element("gateButton", new Vector2(0.4f, 0.4f), false, true);
        GameObject buttonTrigger = Obj("triggerObject", gc.prefabEnergeticDoorButtonElement.transform);
        buttonTrigger.layer = 8;
        buttonTrigger.AddComponent<CircleCollider2D>().radius = 0.15f;
        buttonTrigger.GetComponent<CircleCollider2D>().isTrigger = true;
        EnergeticDoorButtonScript doorButton = buttonTrigger.AddComponent<EnergeticDoorButtonScript>();
        doorButton.numberOfDotsToActivate = 4;
        doorButton.deltaForOneDotInSeconds = 1f;
        // All 8 dots start inactive. The script is given 4 dots to activate and 1 s per dot.
        doorButton.dots = new GameObject[8];
        for (int i = 0; i < 8; i++) {
            doorButton.dots[i] = Obj("dot", buttonTrigger.transform, typeof(SpriteRenderer));
            doorButton.dots[i].SetActive(false);
        }
        // The door button can be rotated but not scaled.
        Kinematic(gc.prefabEnergeticDoorButtonElement, true, 1, 1, 0.4f);

        // Plate, maze wall and brush are plain static boxes without an edit script, so they cannot
        // be dragged in the editor.
        gc.prefabPlateElement = Element("plate", new Vector2(0.28f, 0.06f), false);
        gc.prefabMazeWallElement = Element("mazeWall", new Vector2(0.615f, 0.05f), false);
        gc.prefabBrushElement = Element("brush", new Vector2(0.196f, 0.1f), false);
        Engine.makingPrefabs = false;
    }

    static void BuildEditorPrefabs(GameController gc)
    {
        // Each of these templates goes through Prefab, which switches the template flag on and off
        // separately for each one.
        gc.uiCirclePrefab = Prefab("uiCircle", root => {
            root.tag = "uiCircle";
            root.AddComponent<CircleCollider2D>().radius = 0.15f;
            UICircleScript circle = root.AddComponent<UICircleScript>();
            circle.arrowUp = Obj("arrowUp", root.transform, typeof(SpriteRenderer));
            circle.arrowDown = Obj("arrowDown", root.transform, typeof(SpriteRenderer));
            circle.arrowLeft = Obj("arrowLeft", root.transform, typeof(SpriteRenderer));
            circle.arrowRight = Obj("arrowRight", root.transform, typeof(SpriteRenderer));
            return root;
        });

        gc.prefabManualGravityPanel = Prefab("ManualGravityPanel", root => {
            root.tag = "manualGravityPanel";
            root.AddComponent<BoxCollider2D>().size = new Vector2(2.6f, 2.6f);
            ManualGravityScript manual = root.AddComponent<ManualGravityScript>();
            manual.pointer = Obj("pointer", root.transform, typeof(SpriteRenderer));
            manual.center = Obj("center", root.transform, typeof(SpriteRenderer));
            manual.line = root.AddComponent<LineRenderer>();
            return root;
        });
        // The accelerometer calibration panel is an empty UI root.
        gc.prefabCalibrateAccelerometerPanel = Prefab("CalibrateAccelerometerPanel", root => root, true);

        // The colour picker template is reachable only through the canvas's prefabColorPicker
        // field.
        GameObject colorPicker = Prefab("ColorPicker", root => { root.AddComponent<ColorPicker>(); return root; }, true);

        gc.prefabUICanvas = Prefab("UICanvas", root => {
            UIScript ui = root.AddComponent<UIScript>();
            Transform t = root.transform;
            ui.DebugText = Label("DebugText", t, false);
            ui.panelOfElements = Ui("panelOfElements", t);
            ui.panelOfElements.AddComponent<Image>();
            Transform panel = ui.panelOfElements.transform;
            // Every canvas button below calls a UIScript method by name, so each name must match a
            // method on UIScript.
            ui.buttonShowElementsPanel = Btn("buttonShowElementsPanel", t, ui, "ShowPanelButtonTouched");
            string[] elements = { "Box", "BronzeBall", "TennisBall", "AirBall", "BounceCircle", "Cross", "Generator", "FireBall",
                "IcePlatform", "StonePlatform", "WoodPlatform", "SpeedLine", "SpeedLineOrange", "Teleport", "Start", "Finish",
                "EnergeticBall", "EnergeticDoorButton", "EnergeticDoor", "Plate", "Brush", "Maze" };
            foreach (string e in elements) {
                // For "Box" this creates buttonBoxElement, which passes "ButtonBoxElement" to
                // ElementButtonClicked, and stores it in UIScript's public field buttonBoxElement.
                // A name with no matching field makes GetField return null, and SetValue then
                // throws.
                Button b = Btn("button" + e + "Element", panel, ui, "ElementButtonClicked", "Button" + e + "Element");
                typeof(UIScript).GetField("button" + e + "Element").SetValue(ui, b);
            }
            // buttonBrushElement is filled in by the loop above, so this line must come after it.
            // The colour image shows the controller's brush colour.
            Ui("brushColorImage", ui.buttonBrushElement.transform).AddComponent<Image>().color = gc.brushColor;
            ui.deleteButton = Btn("deleteButton", panel, ui, "DeleteButtonTouched");
            ui.saveLeveleButton = Btn("saveLeveleButton", panel, ui, "SaveLevelButtonTouched");
            ui.GravityButton = Btn("GravityButton", panel, ui, "GravityButtonTouched");
            ui.SettingsButton = Btn("SettingsButton", panel, ui, "SettingsButtonTouched");
            ui.ImportButton = Btn("ImportButton", panel, ui, "ImportButtonTouched");
            ui.ExportButton = Btn("ExportButton", panel, ui, "ExportButtonTouched");

            // The description panel is visible, but all of its texts and buttons start hidden.
            ui.panelDescription = Ui("panelDescription", panel);
            Transform d = ui.panelDescription.transform;
            ui.TitleText = Label("TitleText", d, false);
            ui.DescriptionText = Label("DescriptionText", d, false);
            ui.InAppText = Label("InAppText", d, false);
            ui.InAppButton = Btn("InAppButton", d, ui, "InAppButtonTouched", null, false);
            ui.BrushColorButton = Btn("BrushColorButton", d, ui, "BrushColorButtonTouched", null, false);
            ui.BrushColorText = Label("BrushColorText", d, false);
            ui.deleteAllButton = Btn("deleteAllButton", d, ui, "DeleteAllButtonTouched", null, false);
            ui.deleteLastButton = Btn("deleteLastButton", d, ui, "DeleteLastButtonTouched", null, false);
            ui.AccelerometerGravityButton = Btn("AccelerometerGravityButton", d, ui, "AccelerometerGravityButtonTouched", null, false);
            ui.ManualGravityButton = Btn("ManualGravityButton", d, ui, "ManualGravityButtonTouched", null, false);
            ui.AccelerometerDefaultGravityButton = Btn("AccelerometerDefaultGravityButton", d, ui, "AccelerometerDefaultGravityButtonTouched", null, false);
            ui.AccelerometerCalibrateGravityButton = Btn("AccelerometerCalibrateGravityButton", d, ui, "AccelerometerCalibrateGravityButtonTouched", null, false);
            ui.ManualGravityText = Label("ManualGravityText", d, false);
            ui.ManualGravityText.gameObject.AddComponent<ManualGravityTextScript>();
            ui.ManualGrXToZeroButton = Btn("ManualGrXToZeroButton", d, ui, "ManualGrXToZeroButtonTouched", null, false);
            ui.ManualGrYToZeroButton = Btn("ManualGrYToZeroButton", d, ui, "ManualGrYToZeroButtonTouched", null, false);
            ui.EditDynamicObjectsText = Label("EditDynamicObjectsText", d, false);
            ui.EditDynamicObjectsButton = Btn("EditDynamicObjectsButton", d, ui, "EditDynamicObjectsButtonTouched", null, false);
            ui.EditKinematicObjectsText = Label("EditKinematicObjectsText", d, false);
            ui.EditKinematicObjectsButton = Btn("EditKinematicObjectsButton", d, ui, "EditKinematicObjectsButtonTouched", null, false);
            ui.AutoSnapAngleText = Label("AutoSnapAngleText", d, false);
            ui.AutoSnapAngleButton = Btn("AutoSnapAngleButton", d, ui, "AutoSnapAngleButtonTouched", null, false);

            ui.backButton = Btn("backButton", t, ui, "BackButtonTouched");
            // The debug input field starts hidden.
            ui.DebugInputField = Ui("DebugInputField", t, false).AddComponent<InputField>();
            ui.prefabColorPicker = colorPicker;
            return root;
        }, true);

        // These two list templates are used only by the file browser below.
        GameObject directoryItem = Prefab("DirectoryItem", root => {
            root.AddComponent<fbDirectoryListItemScript>();
            Label("DirectoryItem", root.transform);
            return root;
        }, true);
        GameObject navigationButton = Prefab("NavigationButton", root => {
            root.AddComponent<fbNavigationButton>().text = Label("NavigationButton", root.transform);
            return root;
        }, true);
        gc.prefabFileBrowser = Prefab("FileBrowser", root => {
            FileBrowserScript fb = root.AddComponent<FileBrowserScript>();
            fb.titleText = Label("titleText", root.transform);
            fb.gridWithNavigationButtons = Ui("gridWithNavigationButtons", root.transform);
            fb.gridWithItems = Ui("gridWithItems", root.transform);
            fb.prefabDirectoryListItem = directoryItem;
            fb.prefabNavigationButton = navigationButton;
            fb.fileNameInputField = Ui("fileNameInputField", root.transform).AddComponent<InputField>();
            fb.okButton = Btn("okButton", root.transform, fb, "OkButtonTouched");
            // The cancel button calls the browser's Close method directly.
            fb.cancelButton = Btn("cancelButton", root.transform, fb, "Close");
            return root;
        }, true);
    }

    static void BuildMenuPrefabs(GameController gc)
    {
        // The build function returns the script rather than the root, so the object is read back
        // through menu.gameObject.
        MenuCanvasScript menu = Prefab("MenuCanvas", root => {
            MenuCanvasScript m = root.AddComponent<MenuCanvasScript>();
            Transform t = root.transform;
            // The two mode buttons pass true as their argument to the handler methods.
            m.creatorModeButton = Btn("creatorModeButton", t, m, "CreatorModeButtonTouched", true);
            m.labyrinthModeButton = Btn("labyrinthModeButton", t, m, "LabyrinthModeButtonTouched", true);
            // The back button starts hidden, while the settings, store and info buttons start
            // visible.
            m.backButton = Btn("backButton", t, m, "BackButtonTouched", null, false);
            m.SettingsButton = Btn("SettingsButton", t, m, "SettingsButtonTouched");
            m.StoreButton = Btn("StoreButton", t, m, "StoreButtonTouched");
            m.InfoButton = Btn("InfoButton", t, m, "InfoButtonTouched");
            return m;
        }, true);
        gc.prefabMenuCanvas = menu.gameObject;

        menu.prefabCreatorSlotPanel = Prefab("CreatorSlotPanel", root => {
            MenuCreatorSlotPanelScript slot = root.AddComponent<MenuCreatorSlotPanelScript>();
            slot.titleText = Label("titleText", root.transform);
            slot.createButton = Btn("createButton", root.transform);
            slot.editButton = Btn("editButton", root.transform);
            slot.labyrinthButton = Btn("labyrinthButton", root.transform);
            slot.clearButton = Btn("clearButton", root.transform);
            // The slot buttons get no listener here. Each button carries a
            // MenuCreatorSlotButtonScript.
            foreach (Button b in new Button[] { slot.createButton, slot.editButton, slot.labyrinthButton, slot.clearButton })
                b.gameObject.AddComponent<MenuCreatorSlotButtonScript>();
            return root;
        }, true);
        menu.prefabLevelsPanel = Prefab("LevelsPanel", root => {
            LevelsPanelScript panel = root.AddComponent<LevelsPanelScript>();
            panel.gridWithItems = Ui("gridWithItems", root.transform);
            panel.scrollBar = Ui("scrollBar", root.transform).AddComponent<Scrollbar>();
            return root;
        }, true);
        menu.prefabLevelPackItemList = Prefab("LevelPackItem", root => {
            LevelPackListItemScript item = root.AddComponent<LevelPackListItemScript>();
            item.text1 = Label("text1", root.transform);
            item.text2 = Label("text2", root.transform);
            return root;
        }, true);
        menu.prefabLevelItemList = Prefab("LevelItem", root => {
            LevelListItemScript item = root.AddComponent<LevelListItemScript>();
            item.text1 = Label("text1", root.transform);
            item.text2 = Label("text2", root.transform);
            item.bestTimeText = Label("bestTimeText", root.transform);
            return root;
        }, true);
        menu.prefabFailedLoadSettingsPanel = Prefab("FailedLoadSettingsPanel", root => {
            FailedLoadSettingsPanelScript panel = root.AddComponent<FailedLoadSettingsPanelScript>();
            panel.FailedLoadText = Label("FailedLoadText", root.transform);
            // Both failed-load buttons call methods on the menu script, not on the panel's own
            // script.
            panel.TryLoadAgainButton = Btn("TryLoadAgainButton", root.transform, menu, "TryLoadSettingsAgainButtonTouched");
            panel.CreateNewSettingsButton = Btn("CreateNewSettingsButton", root.transform, menu, "CreateNewSettingsButtonTouched");
            return root;
        }, true);
        menu.prefabSettingsPanel = Prefab("SettingsPanel", root => {
            SettingsPanelScript s = root.AddComponent<SettingsPanelScript>();
            Transform t = root.transform;
            s.LanguageText = Label("LanguageText", t);
            s.LanguageRuButton = Btn("LanguageRuButton", t);
            s.LanguageEnButton = Btn("LanguageEnButton", t);
            // The button object has an Image but no Text, so this finds the label child and
            // replaces the button's own name with "RU" or "EN".
            s.LanguageRuButton.GetComponentInChildren<Text>().text = "RU";
            s.LanguageEnButton.GetComponentInChildren<Text>().text = "EN";
            s.ShowFPSButton = Btn("ShowFPSButton", t);
            // The restore-purchases button starts hidden and has no listener.
            s.RestorePurchasesButton = Btn("RestorePurchasesButton", t, null, null, null, false);
            s.AccelerometerCalibrateText = Label("AccelerometerCalibrateText", t);
            s.AccelerometerDefaultButton = Btn("AccelerometerDefaultButton", t, s, "AccelerometerDefaultGravityButtonTouched");
            s.AccelerometerCalibrateButton = Btn("AccelerometerCalibrateButton", t, s, "AccelerometerCalibrateGravityButtonTouched");
            s.ShowTimerInLabyrinthText = Label("ShowTimerInLabyrinthText", t);
            s.ShowTimerInLabyrinthButton = Btn("ShowTimerInLabyrinthButton", t, s, "ShowTimerInLabyrinthModeButtonTouched");
            return root;
        }, true);
        menu.prefabAboutPanel = Prefab("AboutPanel", root => {
            AboutPanelScript a = root.AddComponent<AboutPanelScript>();
            a.CreatedText = Label("CreatedText", root.transform);
            a.LevelDesignText = Label("LevelDesignText", root.transform);
            a.MoreOurGamesText = Label("MoreOurGamesText", root.transform);
            return root;
        }, true);

        gc.prefabLabyrinthCanvas = Prefab("LabyrinthCanvas", root => {
            LabyrinthCanvasScript l = root.AddComponent<LabyrinthCanvasScript>();
            // The timer text is a child of the Timer object, which also holds the timer script and
            // an image.
            GameObject timer = Ui("Timer", root.transform);
            timer.AddComponent<Image>();
            l.Timer = timer.AddComponent<TimerScript>();
            l.Timer.timerText = Label("timerText", timer.transform);
            l.backButton = Btn("backButton", root.transform, l, "BackButtonTouched");
            l.restartButton = Btn("restartButton", root.transform, l, "RestartButtonTouched");
            return root;
        }, true);

        gc.prefabInAppPanel = Prefab("InAppPanel", root => {
            InAppPanelScript p = root.AddComponent<InAppPanelScript>();
            p.TitleText = Label("TitleText", root.transform);
            p.DescriptionText = Label("DescriptionText", root.transform);
            // None of the buttons on the in-app panel or the confirmation dialog get a listener
            // here.
            p.NotInterestedButton = Btn("NotInterestedButton", root.transform);
            p.BuyButton = Btn("BuyButton", root.transform);
            return root;
        }, true);
        gc.prefabConfirmationDialog = Prefab("ConfirmationDialog", root => {
            ConfirmationDialogScript c = root.AddComponent<ConfirmationDialogScript>();
            c.titleText = Label("titleText", root.transform);
            c.descriptionText = Label("descriptionText", root.transform);
            c.cancelButton = Btn("cancelButton", root.transform);
            c.yesButton = Btn("yesButton", root.transform);
            return root;
        }, true);
    }
}
