/*
 * Runs as the single persistent controller of a Unity 2D physics puzzle game. At startup it loads
 * saved settings and builds the fixed table of labyrinth level packs. It then creates the menu
 * canvas and, once settings are available, sets up purchases, ads and the first scene. Scene
 * elements are added through AddElement, which instantiates a prefab, records it in gameObjects
 * and links it to related elements such as gates, gate buttons and teleport pairs; RemoveObject
 * undoes those links, and LoadLevel and SaveLevel convert between gameObjects and the ObjectData
 * lists that XMLParser reads and writes. Each frame, Update turns touch or mouse input into
 * checkTouch and checkTouchDragged calls, which add, select, drag or delete elements depending on
 * chosenPrefab, isDeleteMode and isPanelElementsOpen; FixedUpdate feeds the accelerometer into
 * Physics2D.gravity, and generateMaze builds a random wall grid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using CompleteProject;

/// <summary>
/// The static instance field is set in Awake to the first controller created, and any later copy
/// destroys its own GameObject, so other methods reach the shared state through instance.
/// </summary>
public class GameController : MonoBehaviour
{
    // The singleton instance
    public static GameController instance;

    // enums
    public enum Difficulty : int
    {
        /// <summary>
        /// The integer values give the order EASY &lt; NORMAL &lt; HARD, which
        /// getDifficultyOfLevelPackAsString relies on when it compares difficulties to find a
        /// pack's range.
        /// </summary>
        EASY = 1,
        NORMAL = 2,
        HARD = 3
    }

    public enum GameMode
    {
        Creator,
        Labyrinth
    }

    public enum LabyrinthGameState
    {
        InProgress,
        Lost,
        Won,
        Quit,
        Restart
    }

    public enum LevelPackId
    {
        /// <summary>
        /// These values are stored as LevelPack.id and become the first two digits of resource
        /// level names, so Tutorial level 3 is named "01-03" by getResourceLabyrinthLevelName.
        /// </summary>
        Tutorial = 1,
        WarmUp = 2,
        Legacy = 3,
        Adept = 4,
        MindBreaker = 5
    }

    // Game mode
    public GameMode gameMode;

    /// <summary>
    /// FixedUpdate reads this flag: while it is true on a non-desktop device, gravity is rewritten
    /// from the accelerometer on every physics step, which overrides any value set by
    /// setManualGravity.
    /// </summary>
    public bool isAccelerometerGravity = true; // Is gravity determined via accelerometer

    public bool isEditDynamicObjectsActive = true; // Can edit dynamic objects
    public bool isEditKinematicObjectsActive = true; // Can edit kinematic objects

    public bool isAutoSnap = true; // rotate kinematic elements

    /// <summary>
    /// Besides receiving screens and events, its bundleVersion is read in Awake as the build string
    /// shown by setVersionTextActive.
    /// </summary>
    public GoogleAnalyticsV4 googleAnalytics;

    // UI prefabs
    public Sprite UIgreenButtonTexture;
    public Sprite UIredButtonTexture;
    public Sprite UIgoldButtonTexture;
    public Sprite UIgreenButtonElementTexture;
    public Sprite UIgoldButtonElementTexture;

    // game objects tag List
    public List<GameObject> gameObjects;

    // Object added to the scene
    private GameObject objChosen;

    // iceBlocksShatteredList 
    public List<GameObject> iceBlocksShatteredList;

    // circle showed when choice game object
    public GameObject uiCirclePrefab;
    /// <summary>
    /// A single instance is created in Start from uiCirclePrefab and reused. checkTouch shows it on
    /// an editable kinematic object and hides it when a touch lands elsewhere, and Update reads its
    /// objChosenForEdit for the keyboard shortcuts.
    /// </summary>
    private GameObject uiCircle;

    // Prefabs
    public GameObject prefabBoxElement;
    public GameObject prefabBronzeBallElement;
    public GameObject prefabTennisBallElement;
    public GameObject prefabAirBallElement;
    public GameObject prefabBounceCircleElement;
    public GameObject prefabCrossElement;
    public GameObject prefabGeneratorElement;
    public GameObject prefabFireBallElement;
    public GameObject prefabIcePlatformElement;
    public GameObject prefabStonePlatformElement;
    public GameObject prefabWoodPlatformElement;
    public GameObject prefabSpeedLineElement;
    public GameObject prefabSpeedLineOrangeElement;
    public GameObject prefabTeleportElement;
    public GameObject prefabStartElement;
    public GameObject prefabFinishElement;
    public GameObject prefabEnergeticBallElement;

    public GameObject prefabEnergeticDoorButtonElement;
    public GameObject prefabEnergeticDoorElement;

    public GameObject prefabPlateElement;
    public GameObject prefabMazeWallElement;
    public GameObject prefabBrushElement;

    // Chosen prefab of objects
    public GameObject chosenPrefab;

    // UI Canvas prefab and object
    public GameObject prefabUICanvas;
    /// <summary>
    /// Several methods (Update's Escape handling, OpenInAppPanel, BPPAndCloseInAppPanel,
    /// CloseInAppPanel) choose their behaviour by which of UICanvas, LabyrinthCanvas and MenuCanvas
    /// is non-null, checked in that order.
    /// </summary>
    public GameObject UICanvas;

    // FileBrowser parameters
    public GameObject prefabFileBrowser;
    public FileBrowserScript FileBrowserScript;

    // manual gravity
    public GameObject prefabManualGravityPanel;
    public GameObject ManualGravityPanel;

    // accelerometer calibrate
    public GameObject prefabCalibrateAccelerometerPanel;
    public GameObject CalibrateAccelerometerPanel;

    // Menu classes
    public GameObject prefabMenuCanvas;
    public MenuCanvasScript MenuCanvas;

    // Labyrinth overlay canvas
    public GameObject prefabLabyrinthCanvas;
    public LabyrinthCanvasScript LabyrinthCanvas;

    // tool Camvas
    public GameObject ToolCanvas;
    public GameObject prefabInAppPanel;
    /// <summary>
    /// Set by OpenInAppPanel and cleared by CloseInAppPanel; Update and OpenInAppPanel treat a
    /// non-null value as the panel being open.
    /// </summary>
    public InAppPanelScript inAppPanelScript;

    public GameObject FPSCounter;

    // If in delete mode
    public bool isDeleteMode;

    // If in add mode and tyoe is plate then add points
    private bool isAddingPlates = false;
    /// <summary>
    /// Drag-to-draw state: checkTouch sets a flag and its start point on touchDown,
    /// checkTouchDragged places pieces and moves the start point forward, and touchUp clears both
    /// flags.
    /// </summary>
    private Vector2 startPointOfPlateAdding;
    private bool isAddingBrushes = false;
    private Vector2 startPointOfBrushAdding;

    // backround object
    public Collider2D background;

    /// <summary>
    /// Together with isPanelElementsOpen, these flags decide whether checkTouch and
    /// checkTouchDragged forward touches to the object tagged "manualGravityPanel" instead of
    /// acting on the scene.
    /// </summary>
    public bool isGravitySettingMode = false;
    public bool isManualGravity = false;
    public float manualGravityX, manualGravityY;

    /// <summary>
    /// Set by LoadLevel when its setCurrentLevelName argument is true. Labyrinth code in Update and
    /// RemoveObject parses it with getResourceLevelPackId and getResourceLevelId, which expect the
    /// "PP-LL" form.
    /// </summary>
    public string currentLevelName;

    public bool isDebugVersion;
    private string versionBuild;
    public Text versionText;
    private void Awake()
    {
        // Create instance of game or clear duplicate gamecontroller instances
        if (instance == null)
        {
            setScreenAutoRotation(true);
            instance = this;
            showedInterstitial = 0;
            showedInterstitialTime = 0;
            clickedInterstitial = false;
            clickedBanner = false;
            versionBuild = googleAnalytics.bundleVersion;

            systemLanguage = Application.systemLanguage;

            // initialize messages about errors
            toast.init();
            messageText.init();

            // Try to load configurations from file

            globalLoaded = false;
            // A null result from Global.Load counts as a failed load. A new Global built from the
            // system language is used instead and globalLoaded stays false, which hides the main
            // menu buttons below and stops AccelerometerSetDefault and AccelerometerCalibrate from
            // saving.
            @global = Global.Load(true);
            if (@global == null)
            {
                Debug.Log("couldnt load settings");
                @global = new Global(systemLanguage);
            }
            else
            {
                globalLoaded = true;
            }

            // Try to load localization
            L.initStaticStrings();
            // If L.init returns false, the failure is only logged and shown as a toast, and
            // startup continues with the rest of the setup.
            if (!L.init(@global.language))
            {
                Debug.Log("Couldnt load localization");
                Toast.Show("Couldnt load localization", 20);
            }

            if (isDebugVersion)
            {
                setVersionTextActive(true);
            }

            // Premium elements
            ppBE.Add("icePlatform");
            ppBE.Add("generator");
            ppBE.Add("gate");
            ppBE.Add("gateButton");
            ppBE.Add("speedLineOrange");
            ppBE.Add("brush");


            // Builds a fixed catalogue of 90 labyrinth levels in five packs, with level ids
            // starting at 1: Tutorial has 9 levels, all EASY; WarmUp has 18; Legacy has 18; Adept
            // has 24; MindBreaker has 21, all HARD. Each new pack is the last element of the list,
            // so levelsList[i - 1] is level i of the pack just added.
            levelPacksList.Add(new LevelPack((int)LevelPackId.Tutorial));
            for (int i = 1; i <= 9; i++)
            {
                levelPacksList[levelPacksList.Count - 1].levelsList.Add(new LabyrinthLevel(i, Difficulty.EASY));
            }

            levelPacksList.Add(new LevelPack((int)LevelPackId.WarmUp));
            for (int i = 1; i <= 18; i++)
            {
                levelPacksList[levelPacksList.Count - 1].levelsList.Add(new LabyrinthLevel(i));
                // In WarmUp, levels 1 to 12 are EASY and 13 to 18 are NORMAL, so its range string
                // becomes easy-normal.
                if (i <= 12)
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.EASY;
                }
                else
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.NORMAL;
                }
            }

            levelPacksList.Add(new LevelPack((int)LevelPackId.Legacy));
            for (int i = 1; i <= 18; i++)
            {
                levelPacksList[levelPacksList.Count - 1].levelsList.Add(new LabyrinthLevel(i));
                // In Legacy, only level 1 is EASY, levels 2 to 14 are NORMAL and 15 to 18 are
                // HARD.
                if (i <= 1)
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.EASY;
                }
                else if (i <= 14)
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.NORMAL;
                }
                else
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.HARD;
                }
            }

            levelPacksList.Add(new LevelPack((int)LevelPackId.Adept));
            for (int i = 1; i <= 24; i++)
            {
                levelPacksList[levelPacksList.Count - 1].levelsList.Add(new LabyrinthLevel(i));
                // In Adept, levels 1 to 16 are NORMAL and 17 to 24 are HARD.
                if (i <= 16)
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.NORMAL;
                }
                else
                {
                    levelPacksList[levelPacksList.Count - 1].levelsList[i - 1].difficulty = Difficulty.HARD;
                }
            }

            levelPacksList.Add(new LevelPack((int)LevelPackId.MindBreaker));
            for (int i = 1; i <= 21; i++)
            {
                levelPacksList[levelPacksList.Count - 1].levelsList.Add(new LabyrinthLevel(i, Difficulty.HARD));
            }

            setLevelPackNames();

            MenuCanvas = Instantiate(prefabMenuCanvas).GetComponent<MenuCanvasScript>();
            // Without loaded settings, the menu shows only the failure panel: the mode, store,
            // settings and info buttons are hidden. InitAfterGlobalFullyLoaded is not called on
            // this path, so purchases, ads and the first level stay uninitialised.
            if (!globalLoaded)
            {
                MenuCanvas.creatorModeButton.gameObject.SetActive(false);
                MenuCanvas.labyrinthModeButton.gameObject.SetActive(false);
                MenuCanvas.StoreButton.gameObject.SetActive(false);
                MenuCanvas.SettingsButton.gameObject.SetActive(false);
                MenuCanvas.InfoButton.gameObject.SetActive(false);

                MenuCanvas.failedLoadSettingsPanel = Instantiate(MenuCanvas.prefabFailedLoadSettingsPanel);
                MenuCanvas.failedLoadSettingsPanel.transform.SetParent(MenuCanvas.gameObject.transform, false);

                gaLogScreen(gaScreenFailedLoadSettings);
            }
            else
            {
                InitAfterGlobalFullyLoaded();
            }
        }
        else if (instance != this)
        {
            // A second controller destroys its own GameObject and leaves the existing instance in
            // charge.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Shows the build string that Awake read from googleAnalytics.bundleVersion. Passing false
    /// only hides the text and leaves the old value in place.
    /// </summary>
    public void setVersionTextActive(bool active)
    {
        if (active)
        {
            versionText.gameObject.SetActive(true);
            versionText.text = versionBuild;
        }
        else
        {
            versionText.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps each pack id to its name. It must run after L.init so that the names use the loaded
    /// language; a pack whose id is outside LevelPackId keeps its previous name.
    /// </summary>
    public void setLevelPackNames()
    {
        foreach (LevelPack levelPack in levelPacksList)
        {
            switch (levelPack.id)
            {
                case (int)LevelPackId.Tutorial:
                    levelPack.name = L.tutorial;
                    break;
                case (int)LevelPackId.WarmUp:
                    levelPack.name = L.warmup;
                    break;
                case (int)LevelPackId.Legacy:
                    levelPack.name = L.legacy;
                    break;
                case (int)LevelPackId.Adept:
                    levelPack.name = L.adept;
                    break;
                case (int)LevelPackId.MindBreaker:
                    levelPack.name = L.mindBreaker;
                    break;
            }
        }
    }

    /// <summary>
    /// Enabling allows both landscape orientations with automatic rotation. Disabling only clears
    /// the two landscape flags and leaves Screen.orientation as it is.
    /// </summary>
    public void setScreenAutoRotation(bool autoRotation)
    {
        if (autoRotation)
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        else
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
        }
    }

    public void InitAfterGlobalFullyLoaded()
    {
        // gooogle analytics screen service


        gaLogScreen(gaScreenMainMenu);

        // Init InApp
        GetComponent<Purchaser>().Setup();

        if (!@global.ppb)
        {
            GetComponent<GMA>().init();
        }
        else
        {
            MenuCanvas.StoreButton.gameObject.SetActive(false);
        }

        instance.FPSCounter.SetActive(instance.@global.showFPS);

        // Load FirstLevel after game globalLoaded
        LoadLevel("mainMenuLevel1", true, true, false, true);
    }

    /// <summary>
    /// Shows nothing when ppb is set or a click flag is recorded. With checkTime, the first ad
    /// needs 180 s of Time.time, and each later one waits 420 s times the number already shown,
    /// counted from the last one. For example, a first ad at 200 s makes the next possible at 620
    /// s; if that one is shown at 700 s (count 2), the next waits until 1540 s. The counters
    /// advance only when GMA.ShowInterstitial returns true.
    /// </summary>
    public void ShowInterstitial(bool checkTime = true)
    {
        if (!@global.ppb && !clickedInterstitial && !clickedBanner)
        {
            if (((showedInterstitial == 0) && (!checkTime || (checkTime && Time.time >= 180))) || ((showedInterstitial > 0) && (!checkTime || (checkTime && Time.time >= showedInterstitialTime + showedInterstitial * 420))))
            {
                if (GetComponent<GMA>().ShowInterstitial())
                {
                    showedInterstitial++;
                    showedInterstitialTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// With visibility true, the banner is shown only when ppb is false, no click is recorded and,
    /// if checkTime is set, Time.time has reached 60 s; before then the call does nothing at all.
    /// Every other case, including visibility false, hides the banner.
    /// </summary>
    public void SetBannerVisibility(bool visibility, bool checkTime = true)
    {
        if (visibility && !@global.ppb && !clickedInterstitial && !clickedBanner)
        {
            if (!checkTime || (checkTime && Time.time >= 60))
            {
                instance.GetComponent<GMA>().SetBannerVisibility(true);
            }
        }
        else
        {
            instance.GetComponent<GMA>().SetBannerVisibility(false);
        }
    }

    /*
     * Send screen name to google analytics
     */
    public void gaLogScreen(string title)
    {
        googleAnalytics.LogScreen(title);
    }

    /*
     * Send event to google analytics
     */
    public void gaLogEvent(string eventCategory, string eventAction, string eventLabel, long value = 1)
    {
        googleAnalytics.LogEvent(eventCategory, eventAction, eventLabel, value);
    }

    /*
     * Get count of completed levels in level pack
     */
    public int getCountOfCompletedLevelsInLevelPack(int levelPackId)
    {
        // A level counts as completed when a best time is stored under its "PP-LL" name in
        // @global.bestTimesLabyrinthLevels. The loop stops at the first pack with a matching id,
        // and an unknown id returns 0.
        int countOfCompletedLevels = 0;
        foreach (LevelPack levelPack in levelPacksList)
        {
            if (levelPack.id == levelPackId)
            {
                foreach (LabyrinthLevel level in levelPack.levelsList)
                {
                    if (@global.bestTimesLabyrinthLevels.ContainsKey(getResourceLabyrinthLevelName(levelPackId, level.id)))
                    {
                        countOfCompletedLevels++;
                    }
                }
                break;
            }
        }
        return countOfCompletedLevels;
    }

    /*
     * Get string of difficulty of level pack
     */
    public string getDifficultyOfLevelPackAsString(int levelPackId)
    {
        // Returns one difficulty string when all levels in the pack share it, and "min-max"
        // otherwise, so WarmUp gives easy-normal. An unknown id gives an empty string, and a pack
        // with no levels would fail at levels[0].
        foreach (LevelPack levelPack in levelPacksList)
        {
            if (levelPack.id == levelPackId)
            {
                List<LabyrinthLevel> levels = levelPack.levelsList;
                GameController.Difficulty minDifficulty = levels[0].difficulty;
                GameController.Difficulty maxDifficulty = levels[0].difficulty;
                foreach (LabyrinthLevel level in levels)
                {
                    if (level.difficulty < minDifficulty)
                    {
                        minDifficulty = level.difficulty;
                    }
                    if (level.difficulty > maxDifficulty)
                    {
                        maxDifficulty = level.difficulty;
                    }
                }
                if (minDifficulty == maxDifficulty)
                {
                    return getDifficultyString(minDifficulty);
                }
                else
                {
                    return getDifficultyString(minDifficulty) + "-" + getDifficultyString(maxDifficulty);
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Difficulty values outside the three named ones give an empty string.
    /// </summary>
    public string getDifficultyString(GameController.Difficulty difficulty)
    {
        string diff = string.Empty;
        switch (difficulty)
        {
            case GameController.Difficulty.EASY:
                diff = L.easy;
                break;
            case GameController.Difficulty.NORMAL:
                diff = L.normal;
                break;
            case GameController.Difficulty.HARD:
                diff = L.hard;
                break;
        }
        return diff;
    }

    /*
     * Get best labyrinth level time
     */
    public float getBestLevelTime(string levelName)
    {
        // Expects a name in the "PP-LL" form. A name without '-', or with parts that are not
        // numbers, makes the parsing helpers throw.
        return getBestLevelTime(getResourceLevelPackId(levelName), getResourceLevelId(levelName));
    }

    /// <summary>
    /// A result of 0 means no time is recorded, so callers cannot tell an unplayed level from a
    /// stored time of zero.
    /// </summary>
    public float getBestLevelTime(int levelPackId, int levelId)
    {
        float bestLevelTime;
        bool isBestTimeRecorded = @global.bestTimesLabyrinthLevels.TryGetValue(getResourceLabyrinthLevelName(levelPackId, levelId), out bestLevelTime);
        if (isBestTimeRecorded)
        {
            return bestLevelTime;
        }
        else
        {
            return 0;
        }
    }

    /*
     * Set best labyrinth level time
     */
    public void setBestLevelTime(int levelPackId, int levelId, float time)
    {
        // Stores the first time for a level and afterwards only a strictly smaller one, saving
        // @global to disk on each change; equal or slower times leave the file untouched. The key
        // is built the same way as in getResourceLabyrinthLevelName, so pack 2, level 7 gives
        // "02-07".
        float bestLevelTime;
        bool isBestTimeRecorded = @global.bestTimesLabyrinthLevels.TryGetValue(getResourceLabyrinthLevelName(levelPackId, levelId), out bestLevelTime);
        if (!isBestTimeRecorded) // add if not recorded
        {
            @global.bestTimesLabyrinthLevels.Add(levelPackId.ToString("00") + "-" + levelId.ToString("00"), time);
            Global.Save(@global, true);
        }
        else if (isBestTimeRecorded && time < bestLevelTime) // rewrite if touched less time
        {
            @global.bestTimesLabyrinthLevels[(levelPackId.ToString("00") + "-" + levelId.ToString("00"))] = time;
            Global.Save(@global, true);
        }
    }

    /// <summary>
    /// Pads both ids to at least two digits: (2, 7) gives "02-07" and (3, 12) gives "03-12". The
    /// same string is the resource name that LoadNextLabyrinthLevel loads and the key used for best
    /// times.
    /// </summary>
    public string getResourceLabyrinthLevelName(int levelPackId, int levelId)
    {
        return levelPackId.ToString("00") + "-" + levelId.ToString("00");
    }

    /// <summary>
    /// Reverses getResourceLabyrinthLevelName: "02-07" splits into "02" and "07", giving 2 here and
    /// 7 in getResourceLevelId, because int.Parse drops the leading zero.
    /// </summary>
    public int getResourceLevelPackId(string levelName)
    {
        char delimeter = '-';
        string[] temp = levelName.Split(delimeter);
        return int.Parse(temp[0]);
    }

    public int getResourceLevelId(string levelName)
    {
        char delimeter = '-';
        string[] temp = levelName.Split(delimeter);
        return int.Parse(temp[1]);
    }

    // Use this for initialization
    void Start()
    {
        // Creates circle showed when chosen edited game element
        uiCircle = Instantiate(uiCirclePrefab, new Vector3(0, 0, 0), Quaternion.identity);
        // The circle stays hidden until checkTouch selects an editable object.
        uiCircle.SetActive(false);
    }

    /*
     * Add element from prefab 
     */
    public GameObject AddElement(GameObject prefab, Vector2 pos, Quaternion quaternion)
    {
        // create element only inside background
        bool isBelongsToBackground = true;
        // The 2D point is tested with z = 0 against the background collider's bounds. A point
        // outside those bounds, a second "gate" or a second "finish" makes the method create
        // nothing and return null, so callers must check the result.
        if (!background.bounds.Contains(pos))
        {
            isBelongsToBackground = false;
        }

        if (prefab.tag == "gate")
        {
            // create energeticDoor only if collider with other energeticDoor is not set
            foreach (GameObject go in gameObjects)
            {
                if (go.tag == "gate")
                {
                    isBelongsToBackground = false;
                    break;
                }
            }
        }
        if (prefab.tag == "finish")
        {
            foreach (GameObject go in gameObjects)
            {
                if (go.tag == "finish")
                {
                    isBelongsToBackground = false;
                    break;
                }
            }
        }
        if (isBelongsToBackground)
        {
            // The new object is added to gameObjects before the linking steps, so the loops below
            // and SetTeleports already see it.
            GameObject newGameObject = Instantiate(prefab, pos, quaternion);
            gameObjects.Add(newGameObject);

            // A new gate collects every gate button already in the scene and points each button's
            // trigger script at itself. Combined with the one-gate check above, this leaves a
            // single gate that owns all the buttons.
            if (newGameObject.tag == "gate")
            {
                GateScript gateScript = newGameObject.GetComponent<GateScript>();
                foreach (GameObject go in gameObjects)
                {
                    if (go.tag == "gateButton")
                    {
                        go.GetComponentInChildren<EnergeticDoorButtonScript>().gate = gateScript;
                        gateScript.doorButtonList.Add(go);
                    }
                }
            }

            // A new button links both ways with the first gate found, if there is one; otherwise
            // it stays unlinked until a gate is added, which then picks it up.
            if (newGameObject.tag == "gateButton")
            {
                foreach (GameObject go in gameObjects)
                {
                    if (go.tag == "gate")
                    {
                        go.GetComponent<GateScript>().doorButtonList.Add(newGameObject);
                        newGameObject.GetComponentInChildren<EnergeticDoorButtonScript>().gate = go.GetComponent<GateScript>();
                        break;
                    }
                }
            }

            // Generators, ice blocks, crosses, and objects with edit or drag scripts are given a
            // reference back to this controller so that their scripts can call it.
            if (newGameObject.tag == "generator")
            {
                newGameObject.GetComponent<GeneratorScript>().gameController = this.gameObject;
            }
            if (newGameObject.tag == "icePlatform")
            {
                newGameObject.GetComponent<IceBlockScript>().gameController = this.gameObject;
            }
            if (newGameObject.tag == "cross")
            {
                newGameObject.GetComponent<Cross>().gameControllerScript = this.gameObject.GetComponent<GameController>();
            }
            if (newGameObject.GetComponent<EditKinematicScript>() != null)
            {
                newGameObject.GetComponent<EditKinematicScript>().gameController = this.gameObject;
            }
            if (newGameObject.GetComponent<DragDynamicScript>() != null)
            {
                newGameObject.GetComponent<DragDynamicScript>().gameControllerScript = this.gameObject.GetComponent<GameController>();
            }

            // Adding a teleport reruns the pairing for all teleports, because pairs are formed by
            // their order in gameObjects.
            if (newGameObject.tag == "teleport")
            {
                SetTeleports();
            }
            return newGameObject;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Maps a saved tag to its prefab and adds it; an unknown tag returns null without creating
    /// anything. The tags must match the ones SaveLevel writes, since LoadLevel feeds them back
    /// here.
    /// </summary>
    public GameObject AddElement(String tag, Vector2 pos, Quaternion quaternion)
    {
        GameObject prefab = prefabTennisBallElement;
        switch (tag)
        {
            case "box": prefab = prefabBoxElement; break;
            case "bronzeBall": prefab = prefabBronzeBallElement; break;
            case "tennisBall": prefab = prefabTennisBallElement; break;
            case "airBall": prefab = prefabAirBallElement; break;
            case "generator": prefab = prefabGeneratorElement; break;
            case "bounceCircle": prefab = prefabBounceCircleElement; break;
            case "cross": prefab = prefabCrossElement; break;
            case "fireBall": prefab = prefabFireBallElement; break;
            case "platformWood": prefab = prefabWoodPlatformElement; break;
            case "platformStone": prefab = prefabStonePlatformElement; break;
            case "icePlatform": prefab = prefabIcePlatformElement; break;
            case "teleport": prefab = prefabTeleportElement; break;
            case "speedLine": prefab = prefabSpeedLineElement; break;
            case "speedLineOrange": prefab = prefabSpeedLineOrangeElement; break;
            case "start": prefab = prefabStartElement; break;
            case "finish": prefab = prefabFinishElement; break;
            case "energeticBall": prefab = prefabEnergeticBallElement; break;
            case "gate": prefab = prefabEnergeticDoorElement; break;
            case "gateButton": prefab = prefabEnergeticDoorButtonElement; break;
            case "plate": prefab = prefabPlateElement; break;
            case "brush": prefab = prefabBrushElement; break;
            case "mazeWall": prefab = prefabMazeWallElement; break;
            default: prefab = null; break;
        }
        if (prefab == null)
        {
            return null;
        }
        return AddElement(prefab, pos, quaternion);
    }

    // set teleport numbers at teleports(find adjacent)
    public void SetTeleports()
    {
        // Pairs teleports in the order they appear in gameObjects: the 1st with the 2nd, the 3rd
        // with the 4th and so on, so an odd last teleport stays unpaired. The first member of each
        // pair decides the colour and the second copies it. count is the number of pairs completed
        // so far.
        int count = 0;
        GameObject firstTeleport = null;
        List<float> hueList = new List<float>();
        foreach (GameObject go in gameObjects)
        {
            if (go.tag == "teleport")
            {
                if (firstTeleport == null)
                {
                    firstTeleport = go;
                    if (count == 0)
                    {
                        // The first pair always gets a fresh random hue with alpha 0, and that hue
                        // is not added to hueList.
                        go.GetComponentInChildren<TeleportScript>().setColor((new HSBColor(UnityEngine.Random.Range(0f, 1f), 1f, 1f, 0f).ToColor()));
                    }
                    else
                    {
                        // A later pair keeps a colour it already has (alpha not 0) and records its
                        // hue; otherwise a new hue is drawn.
                        if (go.GetComponentInChildren<TeleportScript>().getColor().a == 0) // default color
                        {
                            float hue = UnityEngine.Random.Range(0f, 1f);
                            if (count > 1)
                            {
                                // From the third pair on, a hue is redrawn while it lies within
                                // 0.12 of any recorded hue, measured around the hue circle, for at
                                // most 8 passes; a hue drawn in the last pass is used without
                                // being checked. For example, 0.05 against 0.95 gives a difference
                                // of 0.9 and 1 - 0.9 = 0.1, which is under 0.12, so it is redrawn;
                                // 0.10 against 0.95 gives 0.15 and is kept.
                                int counter = 0; float minHueDistance = 0.120f;
                                for (bool reRandom = true; reRandom && counter < 8; counter++)
                                {
                                    reRandom = false;
                                    foreach (float tempHue in hueList)
                                    {
                                        if (Mathf.Abs(tempHue - hue) < minHueDistance || Mathf.Abs(1 - Mathf.Abs(tempHue - hue)) < minHueDistance)
                                        {
                                            reRandom = true;
                                            hue = UnityEngine.Random.Range(0f, 1f);
                                            break;
                                        }
                                    }
                                }
                            }
                            // Alpha 0.3 marks an assigned colour, so the alpha check above keeps
                            // it the next time the pairing is recalculated.
                            go.GetComponentInChildren<TeleportScript>().setColor(new HSBColor(hue, 1f, 1f, 0.3f).ToColor());
                            hueList.Add(hue);
                        }
                        else
                        {
                            hueList.Add(HSBColor.FromColor(go.GetComponentInChildren<TeleportScript>().getColor()).h);
                        }
                    }
                }
                else
                {
                    // The second teleport links both ways with the first and copies its colour.
                    // Clearing firstTeleport starts the next pair.
                    go.GetComponentInChildren<TeleportScript>().adjacentTeleport = firstTeleport;
                    firstTeleport.GetComponentInChildren<TeleportScript>().adjacentTeleport = go;
                    go.GetComponentInChildren<TeleportScript>().setColor(firstTeleport.GetComponentInChildren<TeleportScript>().getColor());
                    firstTeleport = null;
                    count++;
                }
            }
        }
    }

    // delete all objects from scene
    public void DeleteAllObjects()
    {
        // Walks backwards because RemoveObject removes each element from gameObjects, and forward
        // indexing would skip entries. Shattered ice blocks are only destroyed, without
        // RemoveObject's side effects.
        for (int i = gameObjects.Count - 1; i >= 0; i--)
        {
            GameObject gameObj = gameObjects[i];
            RemoveObject(gameObj);
        }

        for (int i = iceBlocksShatteredList.Count - 1; i >= 0; i--)
        {
            GameObject gameObj = iceBlocksShatteredList[i];
            iceBlocksShatteredList.Remove(gameObj);
            Destroy(gameObj);
        }
    }

    // Delete last added game object
    public void DeleteLastObject()
    {
        // Removes the last added object, except when it is a maze wall: then every maze wall is
        // removed at once, since generateMaze adds them as one batch.
        if (gameObjects.Count > 0)
        {
            GameObject obj = gameObjects[gameObjects.Count - 1];
            if (obj.tag != "mazeWall")
            {
                RemoveObject(obj);
            }
            else
            {
                for (int i = gameObjects.Count - 1; i >= 0; i--)
                {
                    GameObject gameObj = gameObjects[i];
                    if (gameObj.tag == "mazeWall")
                    {
                        RemoveObject(gameObj);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removing the object from gameObjects first matters, because SetTeleports then re-pairs only
    /// the remaining teleports and checkIfLabyrinthGameOver no longer counts this object. The
    /// GameObject itself is destroyed last.
    /// </summary>
    public void RemoveObject(GameObject gameObj)
    {

        gameObjects.Remove(gameObj);

        // SetTeleports has to be  recalculated
        if (gameObj.tag == "teleport")
        {
            SetTeleports();
        }


        // A removed button is taken out of the first gate's list, and a removed gate clears the
        // gate reference on every button.
        if (gameObj.tag == "gateButton")
        {
            foreach (GameObject go in gameObjects)
            {
                if (go.tag == "gate")
                {
                    go.GetComponent<GateScript>().doorButtonList.Remove(gameObj);
                    break;
                }
            }
        }


        if (gameObj.tag == "gate")
        {
            foreach (GameObject go in gameObjects)
            {
                if (go.tag == "gateButton")
                {
                    go.GetComponentInChildren<EnergeticDoorButtonScript>().gate = null;
                    continue;
                }
            }
        }
        // During labyrinth play, removing the last "bronzeBall" loses the game: the state becomes
        // Lost and the timer pauses. Unless LabyrinthCanvas.isCreateLevel is set, a "Lose" event
        // is logged with a label such as "2-7", since the ids are plain ints without padding.
        if ((gameMode == GameMode.Labyrinth) && (labyrinthGameState == LabyrinthGameState.InProgress)) // If labyrinth
        {
            if (gameObj.tag == "bronzeBall") // And if ball delete
            {
                if (checkIfLabyrinthGameOver()) // If no other balls - game over
                {
                    Toast.Show(L.gameOver);
                    MessageText.Show(L.touchScreenRestart);
                    labyrinthGameState = LabyrinthGameState.Lost;
                    LabyrinthCanvas.Timer.PauseTimer(); // Timer stop
                    if (!instance.LabyrinthCanvas.isCreateLevel)
                    {
                        gaLogEvent("LabyrinthLevel", "Lose", getResourceLevelPackId(instance.currentLevelName) + "-" + getResourceLevelId(instance.currentLevelName), 1);
                    }
                }
            }
        }
        Destroy(gameObj);
    }

    // check condition if game is over check if it finished or over(while in game if bronze ball collected)
    public bool checkIfLabyrinthGameOver()
    {
        // Returns true when no object tagged "bronzeBall" remains in gameObjects, including when
        // the list is empty.
        bool result = true;
        foreach (GameObject go in gameObjects)
        {
            if (go.tag == "bronzeBall")
            {
                result = false;
                break;
            }
        }
        return result;
    }

    // Update is called once per frame
    void Update()
    {
        // Mobile platforms read the phase of the first touch, and the desktop and editor platforms
        // map mouse button 0 down, up and held to the same calls. Other platforms get no pointer
        // input here.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player || Application.platform == RuntimePlatform.WSAPlayerARM)
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    checkTouch(Input.GetTouch(0).position, "touchDown");
                }
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    checkTouch(Input.GetTouch(0).position, "touchUp");
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    checkTouchDragged();
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerX86)
        {
            if (Input.GetMouseButtonDown(0))
            {
                checkTouch(Input.mousePosition, "touchDown");
            }
            else if (Input.GetMouseButtonUp(0))
            {
                checkTouch(Input.mousePosition, "touchUp");
            }
            else if (Input.GetMouseButton(0))
            {
                checkTouchDragged();
            }
        }

        // Creator shortcuts act on the object under the edit circle: H sets the angle to -90, R
        // sets it to getAngle() - 45, and C clones the selected object through AddElement.
        if (gameMode == GameMode.Creator)
        {
            if (uiCircle.activeSelf)
            {
                if (uiCircle.GetComponent<UICircleScript>().objChosenForEdit != null)
                {
                    EditKinematicScript editObj = uiCircle.GetComponent<UICircleScript>().objChosenForEdit.GetComponent<EditKinematicScript>();
                    if (editObj != null)
                    {
                        if (Input.GetKeyUp(KeyCode.H)) { editObj.setAngle(-90); }
                        if (Input.GetKeyUp(KeyCode.R)) { editObj.setAngle(editObj.getAngle() - 90 + 45); }
                        if (Input.GetKeyUp(KeyCode.C))
                        {
                            GameObject selectedObj = uiCircle.GetComponent<UICircleScript>().objChosenForEdit;
                            // Random.Range(0, 2) returns 0 or 1, so (x * 2 - 1) picks -1 or +1 for
                            // each axis, and the copy lands 0.38 to 0.52 units away on each axis
                            // in a random diagonal. The scene object itself is the template, so
                            // the copy carries its components, and AddElement can still reject it,
                            // for example as a second gate.
                            GameObject newPlatform = AddElement(selectedObj, new Vector3(selectedObj.transform.position.x + (UnityEngine.Random.Range(0, 2) * 2 - 1) * UnityEngine.Random.Range(0.38f, 0.52f), selectedObj.transform.position.y + (UnityEngine.Random.Range(0, 2) * 2 - 1) * UnityEngine.Random.Range(0.38f, 0.52f), 0), Quaternion.identity);
                            if (newPlatform != null)
                            {
                                // group operations with editkinematics
                                newPlatform.GetComponent<EditKinematicScript>().setAngle(editObj.getAngle() - 90);

                                // group operations with platforms
                                PlatformResizeScript platformScript = newPlatform.GetComponent<PlatformResizeScript>();

                                if (platformScript != null)
                                {
                                    // The clone takes the original platform's collider width and
                                    // scale, so it matches the original's size.
                                    platformScript.setNormalWidthCollder(selectedObj.GetComponent<PlatformResizeScript>().getNormalWidthCollider());
                                    platformScript.setScale(selectedObj.GetComponent<PlatformResizeScript>().getScale());
                                }
                            }
                        }
                    }
                }
            }

            if (Input.GetKeyUp(KeyCode.U))
            {
                UICanvas.GetComponent<UIScript>().unChoseChosenButton();
            }
        }

        // In labyrinth mode, any key or a new touch ends a finished game unless the pointer is
        // over UI. After a loss the level restarts. After a win in a packed level the next level
        // loads, the timer restarts and the toast shows the pack name with a 1-based level number,
        // so list index 4 shows as level 5.
        if (gameMode == GameMode.Labyrinth)
        {
            if (Input.anyKeyDown || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
                if (labyrinthGameState == LabyrinthGameState.Lost)
                {
                    if (!IsPointerOverUIObject(Input.mousePosition)) // If click not on UI - button or other element
                    {
                        LabyrinthCanvas.RestartButtonTouched(); // Game restart
                    }
                }
                else if (labyrinthGameState == LabyrinthGameState.Won)
                {
                    if (!LabyrinthCanvas.isCreateLevel)
                    {
                        if (!IsPointerOverUIObject(Input.mousePosition)) // If click not on UI - button or other element
                        {
                            if (LoadNextLabyrinthLevel(instance.getResourceLevelPackId(instance.currentLevelName), instance.getResourceLevelId(instance.currentLevelName)))
                            {
                                instance.LabyrinthCanvas.Timer.StartTimer();
                                instance.labyrinthGameState = LabyrinthGameState.InProgress;
                                Toast.Show(L.levelPack + " \"" + getLevelPack(getResourceLevelPackId(currentLevelName)).name + "\" " + L.levelStr + " " + (getLevelIndex(getResourceLevelPackId(currentLevelName), getResourceLevelId(currentLevelName)) + 1));
                                if (!LabyrinthCanvas.isCreateLevel)
                                {
                                    ShowTutorialMessageText(instance.getResourceLevelPackId(instance.currentLevelName), instance.getResourceLevelId(instance.currentLevelName));
                                }
                            }
                        }
                    }
                }
            }
        }
        // Escape closes the topmost thing first, in this order: the in-app panel; then, in the
        // creator, the file browser, the element panel or the back action; then the labyrinth back
        // action; then, in the menus, the confirmation dialog, quitting from the main menu, or
        // going back.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (inAppPanelScript != null)
            {
                CloseInAppPanel();
            }
            else if (UICanvas != null)
            {
                if (instance.FileBrowserScript != null)
                {
                    instance.FileBrowserScript.Close();
                }
                else if (instance.isPanelElementsOpen)
                {
                    UICanvas.GetComponent<UIScript>().ShowPanelButtonTouched();
                }
                else
                {
                    UICanvas.GetComponent<UIScript>().BackButtonTouched();
                }
            }
            else if (LabyrinthCanvas != null)
            {
                LabyrinthCanvas.BackButtonTouched();
            }
            else if (MenuCanvas != null)
            {
                if (confirmationDialogScript != null)
                {
                    confirmationDialogScript.Close();
                }
                else if (MenuCanvas.currentMenu == ScreenType.MainMenu)
                {
                    Application.Quit();
                }
                else
                {
                    MenuCanvas.BackButtonTouched();
                }
            }
        }

    }

    /// <summary>
    /// Builds a pointer event at the screen point and raycasts against all UI through the current
    /// EventSystem; any hit at all counts as being over UI.
    /// </summary>
    private bool IsPointerOverUIObject(Vector2 point)
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = point;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

    /*
     * Check game to be last in level pack
     */
    public bool checkIfLevelLastInLevelPack(int levelPackId, int levelId)
    {
        // Returns true both for the last level of a pack and when the pack or level is not found,
        // so LoadNextLabyrinthLevel does nothing for unknown ids.
        foreach (LevelPack levelPack in levelPacksList)
        {
            if (levelPack.id == levelPackId)
            {
                foreach (LabyrinthLevel level in levelPack.levelsList)
                {
                    if (level.id == levelId)
                    {
                        int index = levelPack.levelsList.IndexOf(level);
                        if (index < levelPack.levelsList.Count - 1)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Loads the level that follows levelId by list position (not id + 1), as a resource in
    /// labyrinth mode, and makes it the current level. It returns true once LoadLevel has been
    /// called, whatever LoadLevel returned.
    /// </summary>
    public bool LoadNextLabyrinthLevel(int levelPackId, int levelId)
    {
        if (!checkIfLevelLastInLevelPack(levelPackId, levelId))
        {
            foreach (LevelPack levelPack in levelPacksList)
            {
                if (levelPack.id == levelPackId)
                {
                    foreach (LabyrinthLevel level in levelPack.levelsList)
                    {
                        if (level.id == levelId)
                        {
                            int index = levelPack.levelsList.IndexOf(level);
                            MessageText.Hide();
                            LoadLevel(instance.getResourceLabyrinthLevelName(levelPackId, levelPack.levelsList[index + 1].id), true, false, true, true);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public LevelPack getLevelPack(int levelPackId)
    {
        foreach (LevelPack pack in instance.levelPacksList)
        {
            if (pack.id == levelPackId)
            {
                return pack;
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown pack id throws, because getLevelPack returns null. An unknown level id returns
    /// null, and getLevelIndex then gives -1.
    /// </summary>
    public LabyrinthLevel getLevel(int levelPackId, int levelId)
    {
        foreach (LabyrinthLevel level in getLevelPack(levelPackId).levelsList)
        {
            if (level.id == levelId)
            {
                return level;
            }
        }
        return null;
    }

    public int getLevelIndex(int levelPackId, int levelId)
    {
        return getLevelPack(levelPackId).levelsList.IndexOf(getLevel(levelPackId, levelId));
    }

    /// <summary>
    /// Converts the screen point to world space and asks Physics2D for one collider at that point,
    /// with layer 8 excluded by the mask ~(1 &lt;&lt; 8). While the element panel is open, only a
    /// touchDown on the manual gravity panel is forwarded; otherwise touchDown adds, deletes or
    /// selects, and touchUp is broadcast to the scene.
    /// </summary>
    void checkTouch(Vector2 pos, string eventName)
    {
        Vector3 temp = Camera.main.ScreenToWorldPoint(pos);
        Vector2 wPos = new Vector2(temp.x, temp.y);
        int layerMask = ~(1 << 8);


        Collider2D hit = Physics2D.OverlapPoint(wPos, layerMask);

        if (isPanelElementsOpen)
        {
            if (isGravitySettingMode)
            {
                if (isManualGravity)
                {
                    if (hit)
                    {
                        if (hit.gameObject.tag == "manualGravityPanel")
                        {
                            if (eventName == "touchDown")
                            {
                                hit.gameObject.SendMessage(eventName, 0, SendMessageOptions.DontRequireReceiver);

                            }
                        }
                    }
                }
            }
        }
        else
        {
            GameObject objClicked = null;
            if (hit)
            {
                objClicked = hit.gameObject;
                // A hit on a gate's child part is redirected to the gate object, which is the
                // object gameObjects holds.
                if (objClicked.tag == "gatePart")
                {
                    objClicked = objClicked.transform.parent.gameObject;
                }
            }
            if (eventName == "touchDown")
            {
                // if chosen element then unchoose (except of  uicircle)
                if (uiCircle.activeSelf)
                {
                    // A touch on the circle is passed to the circle, and a touch on the object
                    // being edited keeps the circle visible. Any other touch, including one on
                    // empty space, hides it.
                    if (hit)
                    {
                        if (objClicked == uiCircle)
                        {
                            uiCircle.SendMessage(eventName, 0, SendMessageOptions.DontRequireReceiver);
                        }
                        else if (objClicked != uiCircle.GetComponent<UICircleScript>().objChosenForEdit)
                        {
                            uiCircle.SetActive(false);
                        }
                    }
                    else
                    {
                        uiCircle.SetActive(false);
                    }
                }

                // if touch background we should add or delete  
                if (background.bounds.Contains(wPos))
                {
                    // While a prefab is chosen, a touch always places rather than selects. When
                    // ppb is false, tags in ppBE only produce a toast. Plates and brushes only
                    // record a start point here, and checkTouchDragged lays them out along the
                    // drag.
                    if (chosenPrefab != null)
                    {
                        if (!instance.@global.ppb)
                        {
                            if (instance.ppBE.Contains(instance.chosenPrefab.tag))
                            {
                                Toast.Show(L.elemAvailPremiumPack);
                            }
                            else
                            {
                                if (chosenPrefab != prefabPlateElement && chosenPrefab != prefabBrushElement)
                                {
                                    AddElement(chosenPrefab, new Vector3(temp.x, temp.y, 0), Quaternion.identity);
                                }
                                else if (chosenPrefab == prefabPlateElement)
                                {
                                    isAddingPlates = true;
                                    startPointOfPlateAdding = wPos;
                                }
                                else if (chosenPrefab == prefabBrushElement)
                                {
                                    isAddingBrushes = true;
                                    startPointOfBrushAdding = wPos;
                                }
                            }
                        }
                        else
                        {
                            if (chosenPrefab != prefabPlateElement && chosenPrefab != prefabBrushElement)
                            {
                                AddElement(chosenPrefab, new Vector3(temp.x, temp.y, 0), Quaternion.identity);
                            }
                            else if (chosenPrefab == prefabPlateElement)
                            {
                                isAddingPlates = true;
                                startPointOfPlateAdding = wPos;
                            }
                            else if (chosenPrefab == prefabBrushElement)
                            {
                                isAddingBrushes = true;
                                startPointOfBrushAdding = wPos;
                            }
                        }
                    }
                    else if (hit)
                    {
                        if (isDeleteMode) // if we in delete mode and it is game object  we lose it
                        {
                            RemoveObject(objClicked);
                        }
                        else
                        {
                            // The touched object receives touchDown. The edit circle appears only
                            // for kinematic objects that can rotate or have a scale range
                            // (minScale != maxScale).
                            objClicked.SendMessage(eventName, 0, SendMessageOptions.DontRequireReceiver);

                            // check if it is editable (only kinematic and if kinematic active edit mode)
                            EditKinematicScript editObj = objClicked.GetComponent<EditKinematicScript>();
                            if (editObj != null && isEditKinematicObjectsActive)
                            {
                                if (editObj.canBeRotated || editObj.minScale != editObj.maxScale)
                                {
                                    if (uiCircle.activeSelf == false)
                                    {
                                        uiCircle.SetActive(true);
                                    }
                                    uiCircle.GetComponent<UICircleScript>().SetObjectForEdit(objClicked);
                                    editObj.uiCircleScript = uiCircle.GetComponent<UICircleScript>();
                                }
                            }

                            // check if we should chose object to drag it 
                            DragDynamicScript dragObj = objClicked.GetComponent<DragDynamicScript>();
                            // && binds tighter than ||, so the object becomes the drag target when
                            // it is draggable with dynamic editing on, or editable with kinematic
                            // editing on.
                            if (dragObj != null && isEditDynamicObjectsActive || editObj != null && isEditKinematicObjectsActive)
                            {
                                objChosen = objClicked;
                            }
                        }

                    }
                }
            }
            else if (eventName == "touchUp")
            {
                // Every object in gameObjects receives touchUp, with true only for the object
                // under the pointer, so each script can tell a release on itself from one
                // elsewhere.
                for (int i = 0; i < gameObjects.Count; i++)
                {
                    GameObject go = gameObjects[i];
                    if (hit)
                    {
                        go.SendMessage(eventName, (objClicked == go), SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        go.SendMessage(eventName, false, SendMessageOptions.DontRequireReceiver);
                    }
                }

                if (uiCircle.activeSelf)
                {
                    if (hit)
                    {
                        uiCircle.SendMessage(eventName, objClicked == uiCircle, SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        uiCircle.SendMessage(eventName, false, SendMessageOptions.DontRequireReceiver);
                    }

                }


                // Releasing the pointer ends any drag and any plate or brush drawing.
                objChosen = null;
                isAddingPlates = false;
                isAddingBrushes = false;
            }

        }
    }

    public void checkTouchDragged()
    {
        Vector2 wPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        int layerMask = ~(1 << 8);
        Collider2D hit = Physics2D.OverlapPoint(wPos, layerMask);

        if (isPanelElementsOpen)
        {
            if (isGravitySettingMode)
            {
                if (isManualGravity)
                {
                    Collider2D col = null;
                    // All colliders at the point are collected, so the manual gravity panel is
                    // found even when another collider lies over it.
                    Collider2D[] hits = Physics2D.OverlapPointAll(wPos, layerMask);
                    foreach (Collider2D c in hits)
                    {
                        if (c.gameObject.tag == "manualGravityPanel")
                        {
                            col = c;
                            break;
                        }
                    }
                    if (col != null)
                    {
                        col.gameObject.SendMessage("touchDragged", 0, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        // In delete mode with the element panel closed, dragging erases each object passed over
        // inside the background, at most one per call.
        if (isDeleteMode)
        {
            if (background.bounds.Contains(wPos) && !isPanelElementsOpen)
            {
                GameObject objClicked = null;
                if (hit)
                {
                    objClicked = hit.gameObject;
                    if (objClicked.tag == "gatePart")
                    {
                        objClicked = objClicked.transform.parent.gameObject;
                    }
                }

                if (objClicked != null)
                {
                    RemoveObject(objClicked);
                }
            }
        }

        // if object chosen for dragging then follow of this object
        if (objChosen != null)
        {
            objChosen.SendMessage("touchDragged", 0, SendMessageOptions.DontRequireReceiver);
        }

        // if object circle chosen then follow with this object
        if (uiCircle.activeSelf && uiCircle.GetComponent<UICircleScript>().isChosen)
        {
            uiCircle.SendMessage("touchDragged", 0, SendMessageOptions.DontRequireReceiver);
        }

        // if chosen platforms for adding then add plates along the drag path
        if (isAddingPlates && chosenPrefab == prefabPlateElement)
        {
            if (background.bounds.Contains(wPos))
            {
                // Plates are laid end to end every 0.28 units along the drag, at most one per
                // call. For example, with start (0, 0) and pointer (0.5, 0), d has squared length
                // 0.25, which is at least 0.0784, so a plate goes at (0.14, 0) rotated atan2(0,
                // -0.5) = 180° and the start moves to (0.28, 0). The next plate then waits until
                // the pointer is 0.28 units beyond that point.
                float width = 0.28f;

                Vector2 d = wPos - startPointOfPlateAdding;
                if (d.sqrMagnitude >= width * width)
                {
                    Ray2D ray = new Ray2D(startPointOfPlateAdding, d);
                    float nextAngle = Mathf.Atan2(startPointOfPlateAdding.y - wPos.y, startPointOfPlateAdding.x - wPos.x) * 180 / Mathf.PI;
                    AddElement(prefabPlateElement, new Vector3(ray.GetPoint(width / 2).x, ray.GetPoint(width / 2).y, 0), Quaternion.Euler(new Vector3(0, 0, nextAngle)));
                    startPointOfPlateAdding = ray.GetPoint(width);
                }
            }
        }

        if (isAddingBrushes && chosenPrefab == prefabBrushElement)
        {
            if (background.bounds.Contains(wPos))
            {
                // Brushes use the same stepping with 0.196-unit pieces, and each piece takes
                // brushColor.
                float width = 0.196f;

                Vector2 d = wPos - startPointOfBrushAdding;
                if (d.sqrMagnitude >= width * width)
                {
                    Ray2D ray = new Ray2D(startPointOfBrushAdding, d);
                    float nextAngle = Mathf.Atan2(startPointOfBrushAdding.y - wPos.y, startPointOfBrushAdding.x - wPos.x) * 180 / Mathf.PI;
                    GameObject newBrush = AddElement(prefabBrushElement, new Vector3(ray.GetPoint(width / 2).x, ray.GetPoint(width / 2).y, 0), Quaternion.Euler(new Vector3(0, 0, nextAngle)));
                    newBrush.GetComponent<SpriteRenderer>().color = brushColor;
                    startPointOfBrushAdding = ray.GetPoint(width);
                }
            }
        }
    }

    /// <summary>
    /// Gravity on each axis is (reading - calibration) × 9.8, so an x reading of 0.5 with
    /// accelCorrectX 0.1 gives 3.92. Desktop devices keep whatever gravity was set last.
    /// </summary>
    private void FixedUpdate()
    {
        if (SystemInfo.deviceType != DeviceType.Desktop)
        {
            if (isAccelerometerGravity)
            {
                Physics2D.gravity = new Vector2((Input.acceleration.x - @global.accelCorrectX) * 9.8f, (Input.acceleration.y - @global.accelCorrectY) * 9.8f);
            }
        }
    }

    /// <summary>
    /// Stores the values so that setManualGravity() can reapply them later, after Physics2D.gravity
    /// has been changed.
    /// </summary>
    public void setManualGravity(float manualGravityX, float manualGravityY)
    {
        this.manualGravityX = manualGravityX;
        this.manualGravityY = manualGravityY;
        Physics2D.gravity = new Vector2(this.manualGravityX, this.manualGravityY);
    }

    public void setManualGravity()
    {
        Physics2D.gravity = new Vector2(manualGravityX, manualGravityY);
    }

    /// <summary>
    /// Builds a random 13×8 maze row by row using set numbers. Cells with the same number are
    /// treated as already connected, so a right wall is forced between equal sets and random
    /// elsewhere, and the last row joins neighbours whose sets still differ. Old maze walls are
    /// then removed and the interior walls are placed as "mazeWall" elements.
    /// </summary>
    public void generateMaze()
    {
        // Random.Range(0, 3) on ints yields 0 to 2, so deep is 2, 3 or 4, and each random wall
        // appears with a chance of 1/deep: 50%, 33% or 25%.
        int deep = 2 + UnityEngine.Random.Range(0, 3); // chance of ceal vertical

        int mazeWidth = 13;
        int mazeHeight = 8;
        List<List<MazeCell>> data = new List<List<MazeCell>>();
        for (int h = 0; h < mazeHeight; h++)
        {
            data.Add(new List<MazeCell>());
            for (int w = 0; w < mazeWidth; w++)
            {
                data[h].Add(new MazeCell());

                // These flags mark the outer border, and no wall element is placed for them below.
                if (h == 0)
                {
                    data[h][w].up = true;
                }
                if (w == 0)
                {
                    data[h][w].left = true;
                }
                if (w == mazeWidth - 1)
                {
                    data[h][w].right = true;
                }
            }
        }
        for (int h = 0; h < mazeHeight; h++)
        {
            for (int w = 0; w < mazeWidth; w++)
            {
                // A cell with set 0 gets a number that no other cell in the row holds: nSet counts
                // up past values in use, and the scan is repeated mazeWidth times so that a value
                // met out of order is also skipped. At most 12 other cells can block a value, so
                // 13 passes always settle on a free one.
                if (data[h][w].set == 0)
                {
                    int nSet = 1;
                    for (int W = 0; W < mazeWidth; W++)
                    {
                        for (int Hw = 0; Hw < mazeWidth; Hw++)
                        {
                            if (w != Hw && data[h][Hw].set == nSet)
                            {
                                nSet++;
                            }
                        }
                    }
                    data[h][w].set = nSet;

                }
            }
            for (int w = 0; w < mazeWidth - 1; w++)
            {
                // Equal sets get a wall. Otherwise a wall appears with a chance of 1/deep, and
                // when there is no wall the right neighbour takes this cell's set number. Only
                // that neighbour is relabelled, not other cells that shared its old number.
                if (data[h][w].set == data[h][w + 1].set)
                {
                    data[h][w].right = true;
                }
                else if (UnityEngine.Random.Range(0, deep) == 0)
                {
                    data[h][w].right = true;
                }
                else
                {
                    data[h][w + 1].set = data[h][w].set;
                }
            }
            for (int w = 0; w < mazeWidth; w++)
            {
                // A floor wall is added with a chance of 1/deep, but only if another cell of the
                // same set has no floor wall at that moment; cells further right have not been
                // decided yet and still count as open.
                if (UnityEngine.Random.Range(0, deep) == 0)
                {
                    bool canCloseDown = false;
                    for (int Hw = 0; Hw < mazeWidth; Hw++)
                    {
                        if (w != Hw && data[h][w].set == data[h][Hw].set && !data[h][Hw].down)
                        {
                            canCloseDown = true; break;
                        }
                    }
                    if (canCloseDown)
                    {
                        data[h][w].down = true;
                    }
                }
            }

            // The next row starts as a copy of this one (makeCopy, so no cell object is shared
            // between rows) with ceilings and inner right walls cleared. Cells under a floor wall
            // lose their set and get a fresh number on the next pass, while cells with an open
            // floor keep theirs.
            if (h != mazeHeight - 1)
            {
                for (int w = 0; w < mazeWidth; w++)
                {
                    data[h + 1][w] = data[h][w].makeCopy();
                }
                for (int w = 0; w < mazeWidth; w++)
                {
                    data[h + 1][w].up = false;
                }
                for (int w = 0; w < mazeWidth - 1; w++)
                {
                    data[h + 1][w].right = false;
                }
                for (int w = 0; w < mazeWidth; w++)
                {
                    if (data[h + 1][w].down)
                    {
                        data[h + 1][w].set = 0;
                    }
                    data[h + 1][w].down = false;
                }
            }
            else
            {
                // The last row closes every floor and removes the right wall between neighbours
                // with different sets, giving the right neighbour the left cell's number.
                for (int w = 0; w < mazeWidth; w++)
                {
                    data[h][w].down = true;
                }
                for (int w = 0; w < mazeWidth - 1; w++)
                {
                    if (data[h][w].set != data[h][w + 1].set)
                    {
                        data[h][w].right = false;
                        data[h][w + 1].set = data[h][w].set;
                    }
                }
            }
        }

        // delete old wall
        for (int i = gameObjects.Count - 1; i >= 0; i--)
        {
            GameObject gameObj = gameObjects[i];
            if (gameObj.tag == "mazeWall")
            {
                RemoveObject(gameObj);
            }
        }
        // Cells are 0.615 by 0.588 units and the grid is centred on the origin: cell (h 0, w 0)
        // sits at x = 0.3075 - 3.9975 = -3.69 and y = -0.294 + 2.352 = 2.058. Walls go on the cell
        // edge, and vertical ones are rotated 90°.
        float mazeElementWidth = 0.615f;
        float mazeElementHeight = 0.588f;
        for (int h = 0; h < mazeHeight; h++)
        {

            for (int w = 0; w < mazeWidth; w++)
            {
                float x = mazeElementWidth / 2 + (mazeElementWidth) * w - (mazeWidth * mazeElementWidth / 2);
                float y = -mazeElementHeight / 2 - (mazeElementHeight) * h + (mazeHeight * mazeElementHeight / 2);

                // Border edges are skipped. With the flags as built above, left is set only in
                // column 0 and up only in row 0, so the interior walls come from the right and
                // down flags, one per shared edge.
                if (data[h][w].left && w != 0)
                {
                    AddElement(prefabMazeWallElement, new Vector3(x - mazeElementWidth / 2, y, 0), Quaternion.Euler(new Vector3(0, 0, 90)));
                }
                if (data[h][w].right && w != data[h].Count - 1)
                {
                    AddElement(prefabMazeWallElement, new Vector3(x + mazeElementWidth / 2, y, 0), Quaternion.Euler(new Vector3(0, 0, 90)));
                }
                if (data[h][w].up && h != 0)
                {
                    AddElement(prefabMazeWallElement, new Vector3(x, y + mazeElementHeight / 2, 0), Quaternion.identity);
                }
                if (data[h][w].down && h != data.Count - 1)
                {
                    AddElement(prefabMazeWallElement, new Vector3(x, y - mazeElementHeight / 2, 0), Quaternion.identity);
                }
            }
        }
    }

    /// <summary>
    /// One grid cell: set is its group number, with 0 meaning not yet assigned, and the four flags
    /// mark walls on its sides.
    /// </summary>
    public class MazeCell
    {
        public MazeCell() { }

        public int set = 0;
        public bool up = false,
            down = false,
            right = false,
            left = false;

        public MazeCell makeCopy()
        {
            return new MazeCell { set = this.set, up = this.up, down = this.down, right = this.right, left = this.left };
        }
    }

    /// <summary>
    /// Reads the level file and returns false on any exception thrown while reading or rebuilding
    /// the scene. With CHIPWtPP set and ppb false, a level containing any ppBE tag opens the in-app
    /// panel instead of loading and returns false.
    /// </summary>
    public bool LoadLevel(string fileName, bool isResource, bool isPersistentSource, bool isLabyrinth, bool setCurrentLevelName, bool CHIPWtPP = false)
    {
        try
        {
            List<ObjectData> listObj = XMLParser.ReadXMLLevel(fileName, isResource, isPersistentSource);

            if (CHIPWtPP && !@global.ppb) // ChIPWtPP- Check If Level Premium Pack Elements
            {
                if (!chIPWtPP(listObj))
                {
                    OpenInAppPanel();
                    return false;
                }
            }

            LoadLevel(fileName, listObj, isLabyrinth, setCurrentLevelName);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Replaces the whole scene with listObj. In labyrinth mode, saved bronze balls are dropped and
    /// one bronze ball is added at each start element instead. A null list simply clears the scene,
    /// and currentLevelName is still updated when requested.
    /// </summary>
    public void LoadLevel(string fileName, List<ObjectData> listObj, bool isLabyrinth, bool setCurrentLevelName)
    {
        DeleteAllObjects();

        if (listObj != null) // If file exist
        {
            foreach (ObjectData obj in listObj)
            {
                bool toAdd = true;
                if (isLabyrinth && obj.tag.Equals("bronzeBall"))
                {
                    toAdd = false;
                }
                if (toAdd)
                {
                    GameObject newGameObject = AddElement(obj.tag, new Vector2(obj.x, obj.y), Quaternion.identity);

                    if (isLabyrinth && newGameObject != null)
                    {
                        if (newGameObject.tag == "start")
                        {
                            AddElement("bronzeBall", new Vector2(obj.x, obj.y), Quaternion.identity);
                        }
                    }

                    // Scale and angle are applied only to the tag groups that SaveLevel writes
                    // them for, so both tag lists must be kept in step with SaveLevel.
                    if ((newGameObject != null) && (obj.scale != 1))
                    {
                        if (((newGameObject.tag == "platformWood" || newGameObject.tag == "platformStone") || ((newGameObject.tag == "gate"))))
                        {
                            newGameObject.GetComponent<EditKinematicScript>().setScale(obj.scale);
                        }
                    }

                    if (obj.angle != 0 && newGameObject != null)
                    {
                        if (newGameObject.tag == "box" || newGameObject.tag == "cross" || newGameObject.tag == "gate" || newGameObject.tag == "generator" || newGameObject.tag == "icePlatform" || newGameObject.tag == "mazeWall" || newGameObject.tag == "plate" || newGameObject.tag == "platformStone" || newGameObject.tag == "platformWood" || newGameObject.tag == "speedLine" || newGameObject.tag == "speedLineOrange" || newGameObject.tag == "brush")
                        {
                            newGameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, obj.angle));
                        }
                    }

                    if (newGameObject != null)
                    {
                        if (newGameObject.tag == "cross")
                        {
                            newGameObject.GetComponent<Cross>().rotationSpeed = obj.rotationSpeed;
                        }
                    }

                    if (newGameObject != null)
                    {
                        if (newGameObject.tag == "gateButton")
                        {
                            // The button script sits on the "triggerObject" child, and it turns
                            // the saved percentage into a number of dots.
                            newGameObject.transform.Find("triggerObject").GetComponent<EnergeticDoorButtonScript>().setNumberOfDotsFromPercentage(obj.percentageOfDotsToActivate);
                        }
                    }

                    if (newGameObject != null)
                    {
                        if (newGameObject.tag == "brush")
                        {
                            newGameObject.GetComponent<SpriteRenderer>().color = obj.color;
                        }
                    }
                }
            }
        }

        if (setCurrentLevelName)
        {
            currentLevelName = fileName;
        }
    }

    /*
     * TutorialText
     */
    public static void ShowTutorialMessageText(int levelPackId, int levelId)
    {
        // Only tutorial levels 1, 2 and 4 to 9 have a message; level 3 and every other pack show
        // nothing.
        if (levelPackId == (int)LevelPackId.Tutorial)
        {
            switch (levelId)
            {
                case 1:
                    MessageText.Show(L.tutorialTextFinish);
                    break;
                case 2:
                    MessageText.Show(L.tutorialTextFireBall);
                    break;
                case 4:
                    MessageText.Show(L.tutorialTextIcePlatform);
                    break;
                case 5:
                    MessageText.Show(L.tutorialTextEnergeticDoor);
                    break;
                case 6:
                    MessageText.Show(L.tutorialTextTeleport);
                    break;
                case 7:
                    MessageText.Show(L.tutorialTextAirBall);
                    break;
                case 8:
                    MessageText.Show(L.tutorialTextMagnet);
                    break;
                case 9:
                    MessageText.Show(L.tutorialTextGenerator);
                    break;
                default:
                    break;
            }
        }
    }

    // level is playable as labyrinth if it has start and finish
    public bool checkIfLevelPlayableAsLabyrinth(List<ObjectData> listObj)
    {
        // Needs at least one "start" tag and one "finish" tag; an empty list gives false.
        bool start = false;
        bool finish = false;
        foreach (ObjectData go in listObj)
        {
            if (go.tag == "start")
            {
                start = true;
            }
            else if (go.tag == "finish")
            {
                finish = true;
            }
        }
        if (start && finish)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false as soon as any element's tag is in ppBE, and true otherwise, including for an
    /// empty list.
    /// </summary>
    public bool chIPWtPP(List<ObjectData> listObj)
    {
        foreach (ObjectData go in listObj)
        {
            foreach (string t in ppBE)
            {
                if (t == go.tag)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Writes one ObjectData per element in gameObjects order, and LoadLevel replays them through
    /// AddElement in the same order, so teleports pair up the same way after loading. Scale is
    /// stored only for wooden and stone platforms and gates (1 for everything else), and the angle
    /// comes from eulerAngles.z in the range 0 to 360. The return value is whatever
    /// XMLParser.SaveXML returns.
    /// </summary>
    public bool SaveLevel(string fileName, bool isPersistentSource)
    {
        List<ObjectData> listObj = new List<ObjectData>();
        foreach (GameObject go in gameObjects)
        {
            ObjectData element = new ObjectData();
            element.tag = go.tag;
            element.x = go.transform.position.x;
            element.y = go.transform.position.y;
            if (go.tag == "platformWood" || go.tag == "platformStone" || go.tag == "gate")
            {
                element.scale = (go.GetComponent<EditKinematicScript>().getScale());
            }
            else
            {
                element.scale = 1;
            }
            if (go.tag == "box" || go.tag == "cross" || go.tag == "gate" || go.tag == "generator" || go.tag == "icePlatform" || go.tag == "mazeWall" || go.tag == "plate" || go.tag == "platformStone" || go.tag == "platformWood" || go.tag == "speedLine" || go.tag == "speedLineOrange" || go.tag == "brush")
            {
                element.angle = go.transform.rotation.eulerAngles.z;
            }
            else
            {
                element.angle = 0;
            }
            if (go.tag == "cross")
            {
                element.rotationSpeed = go.GetComponent<Cross>().rotationSpeed;
            }
            if (go.tag == "gateButton")
            {
                element.percentageOfDotsToActivate = go.transform.Find("triggerObject").GetComponent<EnergeticDoorButtonScript>().getPercentOfDotsToActivate();
            }
            if (go.tag == "brush")
            {
                element.color = go.GetComponent<SpriteRenderer>().color;
            }
            listObj.Add(element);
        }
        return XMLParser.SaveXML(fileName, listObj, isPersistentSource);
    }

    /// <summary>
    /// Only one panel can exist at a time, so a call while one is open does nothing. An empty title
    /// falls back to the premium pack title. The "Open" event label is "from " plus the current
    /// screen name, or just "from " during labyrinth play, and the banner is hidden without the
    /// time check.
    /// </summary>
    public void OpenInAppPanel(string titleText = "")
    {
        if (inAppPanelScript == null)
        {
            GameObject newPanel = Instantiate(prefabInAppPanel);
            newPanel.transform.SetParent(ToolCanvas.transform, false);

            inAppPanelScript = newPanel.GetComponent<InAppPanelScript>();
            inAppPanelScript.NotInterestedButton.onClick.AddListener(() => CloseInAppPanel());
            inAppPanelScript.NotInterestedButton.GetComponentInChildren<Text>().text = L.notInterested;
            inAppPanelScript.BuyButton.GetComponentInChildren<Text>().text = L.buy;
            inAppPanelScript.BuyButton.onClick.AddListener(() => BPPAndCloseInAppPanel());
            if (titleText == string.Empty)
            {
                inAppPanelScript.TitleText.text = L.premiumPack;
            }
            else
            {
                inAppPanelScript.TitleText.text = titleText;
            }
            inAppPanelScript.DescriptionText.text = L.premiumPackFeatures + ":\n";
            inAppPanelScript.DescriptionText.text += "\t- " + L.unlocksElements + ":\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.ice + " " + L.platform + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.energeticDoor + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.energeticDoorButton + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.generator + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.speedLine + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.brush + "\n";
            inAppPanelScript.DescriptionText.text += "\t- " + L.unlocksLevelPacks + ":\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.levelPack.ToLower() + " " + L.adept + "\n";
            inAppPanelScript.DescriptionText.text += "\t\t- " + L.levelPack.ToLower() + " " + L.mindBreaker + "\n";
            inAppPanelScript.DescriptionText.text += "\t- " + L.unlocksLevelSlots + "\n";
            inAppPanelScript.DescriptionText.text += "\t- " + L.disablesAds + "\n";


            instance.gaLogScreen(gaScreenInAppPPMenu);
            string isPanelOpenFrom = "from ";
            if (UICanvas != null)
            {
                isPanelOpenFrom += gaScreenCreatorGameElementPanel;
            }
            else if (LabyrinthCanvas != null)
            {
            }
            else if (MenuCanvas != null)
            {
                if (MenuCanvas.currentMenu == ScreenType.MainMenu)
                {
                    isPanelOpenFrom += gaScreenMainMenu;
                }
                else if (MenuCanvas.currentMenu == ScreenType.LabyrinthLevelPacksMenu)
                {
                    isPanelOpenFrom += gaScreenLevelPacksMenu;
                }
                else if (MenuCanvas.currentMenu == ScreenType.CreatorMenu)
                {
                    isPanelOpenFrom += gaScreenCreatorSlotsMenu;
                }
            }
            gaLogEvent("PPInAppPanel", "Open", isPanelOpenFrom, 1);

            instance.SetBannerVisibility(false, false);
        }
    }

    /// <summary>
    /// Starts the purchase, logs a "Buy" event with the same "from ..." labels as OpenInAppPanel,
    /// then closes the panel.
    /// </summary>
    public void BPPAndCloseInAppPanel()
    {
        // initiate transaction
        GetComponent<Purchaser>().BuyPremiumPack();

        string isPurchaseFrom = "from ";
        if (UICanvas != null)
        {
            isPurchaseFrom += gaScreenCreatorGameElementPanel;
        }
        else if (LabyrinthCanvas != null)
        {
        }
        else if (MenuCanvas != null)
        {
            if (MenuCanvas.currentMenu == ScreenType.MainMenu)
            {
                isPurchaseFrom += gaScreenMainMenu;
            }
            else if (MenuCanvas.currentMenu == ScreenType.LabyrinthLevelPacksMenu)
            {
                isPurchaseFrom += gaScreenLevelPacksMenu;
            }
            else if (MenuCanvas.currentMenu == ScreenType.CreatorMenu)
            {
                isPurchaseFrom += gaScreenCreatorSlotsMenu;
            }
        }


        gaLogEvent("PPInAppPanel", "Buy", isPurchaseFrom, 1);

        CloseInAppPanel();
    }

    /// <summary>
    /// Logs the screen the player returns to. The banner is asked to show again only in the menus,
    /// and that call still applies the ppb, click and time checks.
    /// </summary>
    public void CloseInAppPanel()
    {
        if (inAppPanelScript != null)
        {
            Destroy(inAppPanelScript.gameObject);
            inAppPanelScript = null;
            if (UICanvas != null)
            {
                gaLogScreen(gaScreenCreatorGameElementPanel);
            }
            else if (LabyrinthCanvas != null)
            {
            }
            else if (MenuCanvas != null)
            {
                if (MenuCanvas.currentMenu == ScreenType.MainMenu)
                {
                    gaLogScreen(gaScreenMainMenu);
                }
                else if (MenuCanvas.currentMenu == ScreenType.LabyrinthLevelPacksMenu)
                {
                    gaLogScreen(gaScreenLevelPacksMenu);
                }
                else if (MenuCanvas.currentMenu == ScreenType.CreatorMenu)
                {
                    gaLogScreen(gaScreenCreatorSlotsMenu);
                }
                instance.SetBannerVisibility(true);
            }
        }
    }

    /// <summary>
    /// Creates the calibration panel on first use. Turning it off destroys it rather than hiding
    /// it, so the next activation instantiates a new one.
    /// </summary>
    public void CalibrateAccelerometerPanelSetActive(bool active)
    {
        if (active)
        {
            if (instance.CalibrateAccelerometerPanel != null)
            {
                if (!instance.CalibrateAccelerometerPanel.activeSelf)
                {
                    instance.CalibrateAccelerometerPanel.SetActive(active);
                }
            }
            else
            {
                instance.CalibrateAccelerometerPanel = Instantiate(instance.prefabCalibrateAccelerometerPanel);
            }
        }
        else
        {
            if (instance.CalibrateAccelerometerPanel != null)
            {
                Destroy(instance.CalibrateAccelerometerPanel);
                instance.CalibrateAccelerometerPanel = null;
            }
        }
    }

    /// <summary>
    /// Clears the calibration offsets so that FixedUpdate uses the raw readings. Saving is skipped
    /// when settings failed to load at startup, so nothing is written over the stored settings
    /// file.
    /// </summary>
    public void AccelerometerSetDefault()
    {
        instance.@global.accelCorrectX = 0;
        instance.@global.accelCorrectY = 0;


        if (instance.globalLoaded)
        {
            Global.Save(instance.@global, true);
        }
    }

    /// <summary>
    /// Stores the current reading as the zero point: if the reading (0.1, -0.9) is stored, the same
    /// reading later gives gravity (0, 0) in FixedUpdate. The same save rule applies as in
    /// AccelerometerSetDefault.
    /// </summary>
    public void AccelerometerCalibrate()
    {
        instance.@global.accelCorrectX = Input.acceleration.x;
        instance.@global.accelCorrectY = Input.acceleration.y;
        if (instance.globalLoaded)
        {
            Global.Save(instance.@global, true);
        }
    }

    /// <summary>
    /// Uses one sprite for the normal, pressed, disabled and highlighted states, so the button
    /// looks the same in every state. SpriteState is a struct, so it is copied, changed and
    /// assigned back.
    /// </summary>
    public static void setSpriteToButton(Button button, Sprite sprite)
    {
        button.image.sprite = sprite;
        SpriteState state = button.spriteState;
        state.pressedSprite = sprite;
        state.disabledSprite = sprite;
        state.highlightedSprite = sprite;
        button.spriteState = state;
    }

    /// <summary>
    /// When true, checkTouch and checkTouchDragged stop editing the scene and deal only with the
    /// manual gravity panel, and Escape closes the panel instead of going back.
    /// </summary>
    public bool isPanelElementsOpen;

    #region localization
    /*
     * Localization 
     */
    // language
    [HideInInspector] public SystemLanguage systemLanguage;
    #endregion


    #region GlobalGameSettings
    /*
     * Global Game Settings
     */
    // Global Game Settings object
    [HideInInspector]
    public Global global;
    /// <summary>
    /// True only when Global.Load succeeded in Awake. It decides whether the main menu buttons
    /// appear and whether the accelerometer methods save settings.
    /// </summary>
    [HideInInspector]
    public bool globalLoaded;
    #endregion

    #region Premium Pack
    /*
     * In-App Premium Pack
     */
    /*
     * Premium elements
     */
    // Premium Pack Elements List
    public List<string> ppBE = new List<string>();
    /// <summary>
    /// Filled once in Awake; getLevelPack and the other lookups search it by pack id.
    /// </summary>
    public List<LevelPack> levelPacksList = new List<LevelPack>();
    public int slFrWtPP = 1;
    #endregion

    #region Toast
    /*
     * Toast 
     */
    // Toast to show messages about errors and other states
    public Toast toast;
    #endregion

    #region MessageText
    /*
     * MessageText
     */
    public MessageText messageText;
    #endregion

    #region LabyrinthCanvasScript
    /*
     * LabyrinthCanvasScript
     */
    // state of gameLabyrinth
    public LabyrinthGameState labyrinthGameState;
    #endregion

    #region LevelsPanelScript
    /*
     * LevelsPanelScript
     */
    /*
     * LevelsPanel scrollbar position(max if prev level passed)
     */
    public float LevelsPanelScrollBarValue;
    #endregion

    #region Interstitial
    /*
     * Interstitial
     */
    private int showedInterstitial;
    /// <summary>
    /// Time.time when the last interstitial was shown; together with showedInterstitial it sets the
    /// earliest time for the next one in ShowInterstitial.
    /// </summary>
    private float showedInterstitialTime;
    #endregion

    #region Banner
    /*
     * Banner
     */
    [HideInInspector]
    public bool clickedInterstitial;
    /// <summary>
    /// Once either click flag is true, ShowInterstitial shows nothing and SetBannerVisibility can
    /// only hide the banner.
    /// </summary>
    [HideInInspector]
    public bool clickedBanner;
    #endregion

    #region Google Analytics 
    /*
     * Google Analytics 
     */


    /*
     * screen names sent to google analytics service
     */
    [HideInInspector]
    public static string gaScreenFailedLoadSettings = "Failed load settings";
    /// <summary>
    /// These screen names are passed to gaLogScreen and also form the "from ..." labels of the
    /// in-app panel events.
    /// </summary>
    [HideInInspector]
    public static string gaScreenMainMenu = "Main Menu";
    [HideInInspector]
    public static string gaScreenSettingsMenu = "Settings Menu";
    [HideInInspector]
    public static string gaScreenAboutMenu = "About Menu";
    [HideInInspector]
    public static string gaScreenLevelPacksMenu = "Level Packs Menu";
    [HideInInspector]
    public static string gaScreenLevelsMenu = "Levels Menu";
    [HideInInspector]
    public static string gaScreenLabyrinthGame = "Labyrinth Game";
    [HideInInspector]
    public static string gaScreenCreatorSlotsMenu = "Creator Slots Menu";
    [HideInInspector]
    public static string gaScreenCreatorGame = "Creator Game";
    [HideInInspector]
    public static string gaScreenCreatorGameElementPanel = "Creator Game Element Panel";
    [HideInInspector]
    public static string gaScreenCreatorGameFileBrowser = "Creator Game File Browser";
    [HideInInspector]
    public static string gaScreenLabyrinthCreatorGame = "Labyrinth Creator Game";
    [HideInInspector]
    public static string gaScreenInAppPPMenu = "InApp PP menu";
    #endregion

    #region Dialog
    /*
     * Dialog
     */
    [HideInInspector]
    public ConfirmationDialogScript confirmationDialogScript;
    public GameObject prefabConfirmationDialog;
    #endregion

    #region Brush
    /// <summary>
    /// Applied to each brush piece drawn in checkTouchDragged; brushes from a level file take their
    /// saved colour instead.
    /// </summary>
    public Color brushColor;
    #endregion
}
