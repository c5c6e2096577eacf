/*
 * Drives the main menu canvas: the mode buttons switch to the creator slots, labyrinth level
 * packs, settings or about screens, and currentMenu records which screen is shown so
 * BackButtonTouched knows what to tear down. Sub-panels and list items are instantiated from
 * prefabs on demand and destroyed on the way back, except the five creator slot panels, which are
 * built once and then only hidden and shown. Starting a game goes through LoadLabyrinthLevel or
 * the creator slot handlers. These set shared state on GameController.instance, spawn a game
 * canvas and remove this menu through LeaveCanvas. The failed-settings handlers restore the main
 * buttons and finish initialization once settings are reloaded or recreated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System;

public class MenuCanvasScript : MonoBehaviour
{
    public Button creatorModeButton;
    public Button labyrinthModeButton;
    public Button backButton;
    public Button SettingsButton;
    public Button StoreButton;
    public Button InfoButton;

    /// <summary>
    /// Base name of the creator slot files: slot i is stored as fileNameCreatorSlot + i + ".xml",
    /// so slot 3 is "creatorSlot3.xml".
    /// </summary>
    public GameObject prefabCreatorSlotPanel;   public static string fileNameCreatorSlot = "creatorSlot";
                                                /// <summary>
                                                /// Filled once by ActivateMenuCreatorSlots and never
                                                /// destroyed here; BackButtonTouched only hides the
                                                /// panels.
                                                /// </summary>
                                                private List<GameObject> menuCreatorSlotList = new List<GameObject>();

    /// <summary>
    /// Created lazily by ActivateLevelsPanel and destroyed when leaving the level packs screen. Its
    /// single grid hosts both pack items and level items.
    /// </summary>
    public GameObject prefabLevelsPanel;        private GameObject LevelsPanel;
    /// <summary>
    /// levelItemsList holds the entries of the opened pack and levelPackItemList holds the pack
    /// entries. Each list is emptied, with its items destroyed, before the other is filled, so the
    /// grid shows one kind at a time.
    /// </summary>
    public GameObject prefabLevelPackItemList;  private List<GameObject> levelItemsList = new List<GameObject>();
    public GameObject prefabLevelItemList;      private List<GameObject> levelPackItemList = new List<GameObject>();

    public GameObject prefabFailedLoadSettingsPanel;
    public GameObject failedLoadSettingsPanel;

    public GameObject prefabSettingsPanel; 
    public SettingsPanelScript settingsPanelScript;

    public GameObject prefabAboutPanel;
    public AboutPanelScript aboutPanelScript;

    private Scrollbar LevelsPanelScrollBar;
    /// <summary>
    /// Set at the coroutine's first step and cleared once it has written the scroll value.
    /// </summary>
    public bool isRunningSetLevelsPanelScrollBarCoroutine = false;
    /// <summary>
    /// Written by SetLevelsPanelScrollBarValue and read only when the coroutine finishes waiting,
    /// so the value from the latest call is the one applied.
    /// </summary>
    private float levelsPanelScrollBarValue;


    public ScreenType currentMenu;
    /// <summary>
    /// Slot waiting for confirmation in the clear dialog; -1 means no clear is pending.
    /// </summary>
    private int indexSlotChosenToClearSlot = -1;

    // Use this for initialization
    void Start () {
        setStrings();
    }

    public void setStrings()
    {
        creatorModeButton.GetComponentInChildren<Text>().text = L.creatorMode.ToUpper();
        labyrinthModeButton.GetComponentInChildren<Text>().text = L.labyrinthMode.ToUpper();
        
        // The failed-load panel exists only while settings failed to load, so its texts are
        // refreshed only then.
        if(failedLoadSettingsPanel != null)
        {
            failedLoadSettingsPanel.GetComponent<FailedLoadSettingsPanelScript>().setStrings();
        }
    }

    /// <summary>
    /// Switches to the creator slot screen. Passing logGA false skips the gaLogScreen call and
    /// changes nothing else.
    /// </summary>
    public void CreatorModeButtonTouched(bool logGA = true)
    {
        GameController.instance.DeleteAllObjects();
        
        currentMenu = ScreenType.CreatorMenu;

        if (logGA)
            GameController.instance.gaLogScreen(GameController.gaScreenCreatorSlotsMenu);

        // Hides the main menu buttons; BackButtonTouched shows them again when returning to the
        // main menu.
        creatorModeButton.gameObject.SetActive(false);
        labyrinthModeButton.gameObject.SetActive(false);
        StoreButton.gameObject.SetActive(false);
        SettingsButton.gameObject.SetActive(false);
        InfoButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(true);

        ActivateMenuCreatorSlots();
    }

    public void LabyrinthModeButtonTouched(bool logGA = true)
    {
        GameController.instance.DeleteAllObjects();
        
        currentMenu = ScreenType.LabyrinthLevelPacksMenu;

        if (logGA)
            GameController.instance.gaLogScreen(GameController.gaScreenLevelPacksMenu);

        creatorModeButton.gameObject.SetActive(false);
        labyrinthModeButton.gameObject.SetActive(false);
        StoreButton.gameObject.SetActive(false);
        SettingsButton.gameObject.SetActive(false);
        InfoButton.gameObject.SetActive(false);

        backButton.gameObject.SetActive(true);

        ActivateLevelsPanel();
    }

    private void ActivateLevelsPanel()
    {
        // Also true after BackButtonTouched destroyed the panel, because Unity's == null reports
        // destroyed objects as null, so the panel is re-instantiated then.
        if(LevelsPanel == null)
        {
            LevelsPanel = Instantiate(prefabLevelsPanel);
            // Parenting with worldPositionStays false keeps the prefab's local layout values under
            // this canvas.
            LevelsPanel.transform.SetParent(gameObject.transform, false);
            LevelsPanelScrollBar = LevelsPanel.GetComponent<LevelsPanelScript>().scrollBar;
        }

        LevelsPanel.gameObject.SetActive(true);
        // Every activation resets the scroll position to 1.
        SetLevelsPanelScrollBarValue(1.0f);

        // Pack items are built only when the list is empty. It is emptied when a pack is opened
        // and when the packs screen is left, so returning rebuilds the items with current
        // completion counts.
        if (levelPackItemList.Count == 0)
        {
            GameObject gridWithItems = LevelsPanel.GetComponent<LevelsPanelScript>().gridWithItems;

            foreach (LevelPack levelPack in GameController.instance.levelPacksList)
            {
                // Add item to panel
                GameObject item = Instantiate(prefabLevelPackItemList);
                item.transform.SetParent(gridWithItems.transform, false);

                LevelPackListItemScript levelPackListItemScript = item.GetComponent<LevelPackListItemScript>();

                levelPackListItemScript.set(levelPack.id, levelPack.name,
                    GameController.instance.getCountOfCompletedLevelsInLevelPack(levelPack.id),
                    levelPack.levelsList.Count);

                // A single click on the item reports its pack id to LevelPackItemTouched.
                levelPackListItemScript.m_callbackSingleClick = LevelPackItemTouched;

                levelPackItemList.Add(item);
            }
        }
        
    }


    public void LevelPackItemTouched(int levelPackId)
    {
        // Pack ids 4 and 5 require global.ppb. Without it the in-app panel opens and the screen
        // stays on the packs list.
        if (!GameController.instance.global.ppb && (levelPackId == 4 || levelPackId == 5))
        {
            GameController.instance.OpenInAppPanel(L.levPackAvailPremiumPack);
            return;
        }

        currentMenu = ScreenType.LabyrinthLevelsMenu;
        
        GameController.instance.gaLogScreen(GameController.gaScreenLevelsMenu);

        // Walks backward so removing the current element never shifts one not yet visited.
        // ActivateLevelsPanel rebuilds the pack items when the user goes back.
        for (int i = levelPackItemList.Count - 1; i >= 0; --i)
        {
            GameObject item = levelPackItemList[i];

            Destroy(item);
            levelPackItemList.Remove(item);
        }

        // Only the pack whose id matches is expanded, and the loop breaks after it; an unknown id
        // leaves the grid empty.
        if (levelItemsList.Count == 0)
        {
            GameObject gridWithItems = LevelsPanel.GetComponent<LevelsPanelScript>().gridWithItems;
            foreach (LevelPack levelPack in GameController.instance.levelPacksList)
            {
                if (levelPack.id == levelPackId)
                {
                    foreach (LabyrinthLevel level in levelPack.levelsList)
                    {
                        // Add item to panel
                        GameObject item = Instantiate(prefabLevelItemList);
                        item.transform.SetParent(gridWithItems.transform, false);

                        LevelListItemScript levelListItemScript = item.GetComponent<LevelListItemScript>();

                        float bestTime;

                        // A level with no stored best time gets 0, because TryGetValue sets its
                        // out value to the default when the key is missing. The key is the
                        // resource level name built from pack and level ids.
                        GameController.instance.global.bestTimesLabyrinthLevels.TryGetValue
                                       (
                                       GameController.instance.
                                       getResourceLabyrinthLevelName(levelPackId, level.id), out bestTime
                                       );
                        
                        levelListItemScript.set(level.id, levelPackId, level.difficulty,
                            bestTime, level.creatorName, level.levelName);

                        // A click reports the pack and level ids to LabyrinthLevelItemTouched.
                        levelListItemScript.m_callbackSingleClick = LabyrinthLevelItemTouched;

                        levelItemsList.Add(item);
                    }

                    break;
                }
            }
        }

        // Scrolls the level list to the same start position the packs list uses.
        SetLevelsPanelScrollBarValue(1.0f);
    }


    /// <summary>
    /// Stores the value, then lets the coroutine write it to the levels scroll bar two frames
    /// later.
    /// </summary>
    public void SetLevelsPanelScrollBarValue(float value)
    {
        if (isRunningSetLevelsPanelScrollBarCoroutine)
        {
            StopCoroutine(SetLevelsPanelScrollBarCoroutine());
        }

        levelsPanelScrollBarValue = value;
        StartCoroutine(SetLevelsPanelScrollBarCoroutine());
    }

    private IEnumerator SetLevelsPanelScrollBarCoroutine()
    {
        isRunningSetLevelsPanelScrollBarCoroutine = true;

        // Waits two frames, so the value is applied after the grid items just instantiated or
        // destroyed have gone through the next frame updates.
        yield return 0;
        yield return 0;

        LevelsPanelScrollBar.value = levelsPanelScrollBarValue;
        isRunningSetLevelsPanelScrollBarCoroutine = false;
    }

    public void LabyrinthLevelItemTouched(int levelPackId, int levelId)
    {
        // Built-in levels are loaded as resources, with the chIPWtPP check turned off and the
        // tutorial path enabled, since isCreator is false.
        if (LoadLabyrinthLevel(GameController.instance.getResourceLabyrinthLevelName(levelPackId, levelId), true, false, false))
        {
            GameController.instance.setScreenAutoRotation(false);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // Keeps the scroll position clamped to 0.01..1, so 0 is stored as 0.01 and 1.0 stays
            // 1.0. The scroll bar is still readable here because the menu's destruction in
            // LeaveCanvas is deferred.
            GameController.instance.LevelsPanelScrollBarValue = Mathf.Clamp(LevelsPanelScrollBar.value, 0.01f, 1.00f);

            // The level number shown is 1-based: index 0 from getLevelIndex is shown as 1.
            Toast.Show(L.levelPack + " \"" + GameController.instance.getLevelPack(levelPackId).name + "\" " + L.levelStr + " " + (GameController.instance.getLevelIndex(levelPackId, levelId) + 1));

            GameController.instance.gaLogScreen(GameController.gaScreenLabyrinthGame);
            GameController.instance.gaLogEvent("LabyrinthLevel", "Open", levelPackId + "-" + levelId, 1);

            GameController.instance.GetComponent<GMA>().SetBannerVisibility(false);
        }
    }
    

    /// <summary>
    /// On first use, builds the five slot panels and wires their button callbacks. Every call then
    /// refreshes titles, button texts and slot indexes, and picks each slot's visible buttons by
    /// whether its file exists.
    /// </summary>
    private void ActivateMenuCreatorSlots()
    {
        if(menuCreatorSlotList.Count == 0)
        {
            for (int i = 0; i < 5; ++i)
            {
                GameObject menuCreatorSlot = Instantiate(prefabCreatorSlotPanel);
                menuCreatorSlotList.Add(menuCreatorSlot);

                menuCreatorSlot.transform.SetParent(gameObject.transform, false);

                // Places the slots 237 units apart, centred on the canvas: i = 0 gives x = -474, i
                // = 2 gives 0 and i = 4 gives 474.
                menuCreatorSlot.GetComponent<RectTransform>().anchoredPosition = new Vector2(-474 + i * 237, 0);

                MenuCreatorSlotPanelScript menuCreatorSlotPanelScript = menuCreatorSlot.GetComponent<MenuCreatorSlotPanelScript>();

                // Callbacks are wired only when the panels are first built. The index each button
                // passes is assigned in the loop below on every call.
                menuCreatorSlotPanelScript.editButton.GetComponent<MenuCreatorSlotButtonScript>().m_callbackSingleClick = MenuCreatorEditButtonTouched;
                menuCreatorSlotPanelScript.labyrinthButton.GetComponent<MenuCreatorSlotButtonScript>().m_callbackSingleClick = MenuCreatorLabyrinthButtonTouched;
                menuCreatorSlotPanelScript.clearButton.GetComponent<MenuCreatorSlotButtonScript>().m_callbackSingleClick = MenuCreatorClearButtonTouched;
                menuCreatorSlotPanelScript.createButton.GetComponent<MenuCreatorSlotButtonScript>().m_callbackSingleClick = MenuCreatorCreateButtonTouched;
            }
        }

        for (int i = 0; i < menuCreatorSlotList.Count; ++i)
        {
            menuCreatorSlotList[i].SetActive(true);
            MenuCreatorSlotPanelScript menuCreatorSlotPanelScript = menuCreatorSlotList[i].GetComponent<MenuCreatorSlotPanelScript>();

            // Titles are 1-based while indexes and file names are 0-based: slot index 0 is titled
            // "1" and stored as creatorSlot0.xml.
            menuCreatorSlotPanelScript.titleText.text = (i + 1).ToString();

            menuCreatorSlotPanelScript.editButton.GetComponentInChildren<Text>().text = L.edit;
            menuCreatorSlotPanelScript.editButton.GetComponent<MenuCreatorSlotButtonScript>().index = i;

            menuCreatorSlotPanelScript.labyrinthButton.GetComponentInChildren<Text>().text = L.playAsLabyrinth;
            menuCreatorSlotPanelScript.labyrinthButton.GetComponent<MenuCreatorSlotButtonScript>().index = i;

            menuCreatorSlotPanelScript.clearButton.GetComponentInChildren<Text>().text = L.clear;
            menuCreatorSlotPanelScript.clearButton.GetComponent<MenuCreatorSlotButtonScript>().index = i;

            menuCreatorSlotPanelScript.createButton.GetComponent<MenuCreatorSlotButtonScript>().index = i;

            // An existing slot file shows edit, play and clear; a missing one shows only create.
            // Rerunning this after a delete switches the slot back to create.
            if (XMLParser.FileExist(fileNameCreatorSlot + i + ".xml", true))
            {
                menuCreatorSlotPanelScript.editButton.gameObject.SetActive(true);
                menuCreatorSlotPanelScript.labyrinthButton.gameObject.SetActive(true);
                menuCreatorSlotPanelScript.clearButton.gameObject.SetActive(true);
                menuCreatorSlotPanelScript.createButton.gameObject.SetActive(false);
            }
            else
            {
                menuCreatorSlotPanelScript.editButton.gameObject.SetActive(false);
                menuCreatorSlotPanelScript.labyrinthButton.gameObject.SetActive(false);
                menuCreatorSlotPanelScript.clearButton.gameObject.SetActive(false);
                menuCreatorSlotPanelScript.createButton.gameObject.SetActive(true);
            }
        }
    }

    
    public void MenuCreatorEditButtonTouched(int index)
    {
        try
        {
            // Slots at or above slFrWtPP require global.ppb. If slFrWtPP were 2, slots 0 and 1
            // would open and slots 2 to 4 would call OpenInAppPanel.
            if (index >= GameController.instance.slFrWtPP && !GameController.instance.global.ppb)
            {
                GameController.instance.OpenInAppPanel(L.slotAvailPremiumPack);
            }
            else
            {
                // Reads the slot file as a non-resource level. A read failure lands in the catch
                // below and is shown as a toast with the file name.
                List<ObjectData> levelObjects = XMLParser.ReadXMLLevel(fileNameCreatorSlot + index + ".xml", false, true);
                bool isPPB = GameController.instance.chIPWtPP(levelObjects);

                // Reduces to ppb || isPPB: the level loads when global.ppb is set or chIPWtPP
                // accepts its objects.
                if (GameController.instance.global.ppb || (!GameController.instance.global.ppb && isPPB))
                {
                    GameController.instance.LoadLevel(fileNameCreatorSlot + index + ".xml", levelObjects, false, true);
                    GameController.instance.setScreenAutoRotation(false);
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;

                    // The UI canvas is spawned after this menu is scheduled for removal. The
                    // following lines still run, as explained at LeaveCanvas.
                    LeaveCanvas();
                    ActivateUICanvas();

                    GameController.instance.isEditDynamicObjectsActive = true;
                    GameController.instance.isEditKinematicObjectsActive = true;
                    GameController.instance.gameMode = GameController.GameMode.Creator;

                    GameController.instance.gaLogScreen(GameController.gaScreenCreatorGame);

                    GameController.instance.GetComponent<GMA>().SetBannerVisibility(false);
                }
                else
                {
                    GameController.instance.OpenInAppPanel(L.levContElemAvailPremuimPack);
                }
            }
        }
        catch (Exception e)
        {
            Debug.Log("Fail in MenuCreatorEditButtonTouched i = " + index + " e = " + e.ToString());
            Toast.Show(L.failLoadingLabyrinthLevel + " = " + fileNameCreatorSlot + index + ".xml = " + e.ToString(), 10);
        }
    }
    

    public void MenuCreatorLabyrinthButtonTouched(int index)
    {
        if (index >= GameController.instance.slFrWtPP && !GameController.instance.global.ppb)
        {
            GameController.instance.OpenInAppPanel(L.slotAvailPremiumPack);
        }
        else
        {
            string levelName = fileNameCreatorSlot + index + ".xml";

            // Creator slot levels are read from a file rather than resources, with the chIPWtPP
            // check enforced and the tutorial lookup skipped.
            if (LoadLabyrinthLevel(levelName, false, true, true))
            {
                GameController.instance.setScreenAutoRotation(false);
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                GameController.instance.gaLogScreen(GameController.gaScreenLabyrinthCreatorGame);

                GameController.instance.GetComponent<GMA>().SetBannerVisibility(false);
            }
        }
    }


    /// <summary>
    /// Returns true only after the level is loaded and the labyrinth canvas is running. Every other
    /// outcome returns false: after a toast or the in-app panel, or silently when the parser
    /// returns null.
    /// </summary>
    public bool LoadLabyrinthLevel(string levelName, bool isResource, bool chIPWtPP, bool isCreator)
    {
        try
        {
            List<ObjectData> levelObjects = XMLParser.ReadXMLLevel(levelName, isResource, true);

            if (levelObjects == null)
                return false;

            bool isPPB = GameController.instance.chIPWtPP(levelObjects);

            // Passing chIPWtPP false overrides the check result, so only playability decides.
            if (!chIPWtPP) isPPB = true;

            bool isLabirinthPlayable = GameController.instance.checkIfLevelPlayableAsLabyrinth(levelObjects);

            // Equivalent to ppb || isPPB. When the level is allowed but not playable, control
            // falls through to the not-playable toast below.
            if (GameController.instance.global.ppb || (!GameController.instance.global.ppb && isPPB))
            {
                if (isLabirinthPlayable)
                {
                    GameController.instance.LoadLevel(levelName, levelObjects, true, true);
                       
                    // Creator slot levels skip the tutorial, whose pack and level ids are parsed
                    // from the resource level name.
                    if (!isCreator)
                        GameController.ShowTutorialMessageText(
                            GameController.instance.getResourceLevelPackId(levelName), 
                            GameController.instance.getResourceLevelId(levelName)
                        );

                    GameController.instance.currentLevelName = levelName;
                    
                    GameController.instance.isEditDynamicObjectsActive = false;
                    GameController.instance.isEditKinematicObjectsActive = false;

                    // Order matters: the labyrinth canvas must exist before isCreateLevel and its
                    // timer are set below.
                    LeaveCanvas();
                    ActivateLabyrinthCanvas();

                    // Resource levels set isCreateLevel false; creator slot files set it true.
                    GameController.instance.LabyrinthCanvas.isCreateLevel = !isResource;

                    GameController.instance.LabyrinthCanvas.Timer.StartTimer();
                    GameController.instance.labyrinthGameState = GameController.LabyrinthGameState.InProgress;
                    GameController.instance.gameMode = GameController.GameMode.Labyrinth;

                    return true;
                }
            }
            else if (!GameController.instance.global.ppb && !isPPB)
            {
                GameController.instance.OpenInAppPanel(L.levContElemAvailPremuimPack);
                return false;
            }

            Toast.Show(L.levelStr + " " + levelName + " " + L.isNotPlayableAsLabyrinth, 10);

            return false;
        }
        catch (Exception e)
        {
            Debug.Log("Fail in Loading Labyrinth level name = " + levelName + " e = " + e.ToString());
            Toast.Show(L.failLoadingLabyrinthLevel + " = " + levelName + " = " + e.ToString(), 10);
            return false;
        }
    }
    

    /// <summary>
    /// Opens a yes/cancel dialog only when GameController holds no dialog reference. The chosen
    /// index waits in indexSlotChosenToClearSlot until Yes is pressed.
    /// </summary>
    public void MenuCreatorClearButtonTouched(int index)
    {
        if (GameController.instance.confirmationDialogScript == null)
        {
            indexSlotChosenToClearSlot = index;

            GameObject confirmationDialogPanel = Instantiate(GameController.instance.prefabConfirmationDialog);
            confirmationDialogPanel.transform.SetParent(transform, false);

            GameController.instance.confirmationDialogScript = confirmationDialogPanel.GetComponent<ConfirmationDialogScript>();

            GameController.instance.confirmationDialogScript.titleText.text = L.levelWillBeDeleted;
            GameController.instance.confirmationDialogScript.descriptionText.text = L.areYouSure + "?";

            GameController.instance.confirmationDialogScript.cancelButton.GetComponentInChildren<Text>().text = L.cancel;
            GameController.instance.confirmationDialogScript.yesButton.GetComponentInChildren<Text>().text = L.yes;

            GameController.instance.confirmationDialogScript.cancelButton.onClick.AddListener(() =>
                {
                    GameController.instance.confirmationDialogScript.Close();
                });

            GameController.instance.confirmationDialogScript.yesButton.onClick.AddListener(() =>
            {
                // Clears the slot before the dialog closes.
                MenuCreatorClearLevelSlot();
                GameController.instance.confirmationDialogScript.Close();
            });
        }
    }


    /// <summary>
    /// Deletes the pending slot file and refreshes the slot buttons if deletion succeeded. The
    /// pending index is reset either way, so a repeated call does nothing.
    /// </summary>
    public void MenuCreatorClearLevelSlot()
    {
        if (indexSlotChosenToClearSlot != -1)
        {
            if (XMLParser.FileDelete(fileNameCreatorSlot + indexSlotChosenToClearSlot + ".xml", true))
            {
                ActivateMenuCreatorSlots();
            }

            indexSlotChosenToClearSlot = -1;
        }
    }


    public void MenuCreatorCreateButtonTouched(int index)
    {
        try
        {
            if (index >= GameController.instance.slFrWtPP && !GameController.instance.global.ppb)
            {
                GameController.instance.OpenInAppPanel(L.slotAvailPremiumPack);
            }
            else
            {
                GameController.instance.DeleteAllObjects();

                // Writes an empty object list, so from now on the slot counts as existing when
                // ActivateMenuCreatorSlots checks its file.
                XMLParser.SaveXML(fileNameCreatorSlot + index + ".xml", new List<ObjectData>(), true);

                GameController.instance.currentLevelName = fileNameCreatorSlot + index + ".xml";

                GameController.instance.setScreenAutoRotation(false);
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

                // No level is loaded: the editor starts on the scene emptied by DeleteAllObjects,
                // with currentLevelName pointing at the new blank slot file.
                ActivateUICanvas();

                GameController.instance.isEditDynamicObjectsActive = true;
                GameController.instance.isEditKinematicObjectsActive = true;
                GameController.instance.gameMode = GameController.GameMode.Creator;

                GameController.instance.gaLogScreen(GameController.gaScreenCreatorGame);

                LeaveCanvas();

                GameController.instance.GetComponent<GMA>().SetBannerVisibility(false);
            }
        }
        catch (Exception e)
        {
            // Failures here are only logged; unlike the edit path, no toast is shown.
            Debug.Log("Fail in MenuCreatorCreateButtonTouched i = " + index + " e = " + e.ToString());
        }
    }


    public void BackButtonTouched()
    {
        // Top-level screens return to the main menu; the levels list steps back one level, to the
        // packs list.
        if (currentMenu == ScreenType.CreatorMenu ||
            currentMenu == ScreenType.LabyrinthLevelPacksMenu ||
            currentMenu == ScreenType.SettingsMenu ||
            currentMenu == ScreenType.AboutMenu)
        {
            creatorModeButton.gameObject.SetActive(true);
            labyrinthModeButton.gameObject.SetActive(true);
            // The store button comes back only while global.ppb is false.
            if (!GameController.instance.global.ppb)
            {
                StoreButton.gameObject.SetActive(true);
            }
            SettingsButton.gameObject.SetActive(true);
            InfoButton.gameObject.SetActive(true);

            backButton.gameObject.SetActive(false);

            if (currentMenu == ScreenType.CreatorMenu)
            {
                // Creator slots are hidden, not destroyed, so ActivateMenuCreatorSlots reuses
                // them.
                foreach (GameObject menuCreatorSlot in menuCreatorSlotList)
                {
                    menuCreatorSlot.gameObject.SetActive(false);
                }
            }
            if (currentMenu == ScreenType.LabyrinthLevelPacksMenu)
            {
                // Destroying the panel also destroys its grid children. The list is still emptied
                // so that ActivateLevelsPanel rebuilds the items next time.
                Destroy(LevelsPanel);

                for (int i = levelPackItemList.Count - 1; i >= 0; --i)
                {
                    GameObject item = levelPackItemList[i];

                    Destroy(item);
                    levelPackItemList.Remove(item);
                }
            }
            if (currentMenu == ScreenType.SettingsMenu)
            {
                if(settingsPanelScript != null)
                {
                    Destroy(settingsPanelScript.gameObject);
                    settingsPanelScript = null;
                }
                GameController.instance.CalibrateAccelerometerPanelSetActive(false);

                // The version text stays visible after leaving settings only when isDebugVersion
                // is set.
                if(!GameController.instance.isDebugVersion)
                    GameController.instance.setVersionTextActive(false);
            }
            if (currentMenu == ScreenType.AboutMenu)
            {
                if(aboutPanelScript != null)
                {
                    Destroy(aboutPanelScript.gameObject);
                    aboutPanelScript = null;
                }
            }

            currentMenu = ScreenType.MainMenu;
            GameController.instance.gaLogScreen(GameController.gaScreenMainMenu);
        }

        else if (currentMenu == ScreenType.LabyrinthLevelsMenu)
        {
            // Destroys the level items and rebuilds the pack items through ActivateLevelsPanel,
            // reusing the existing panel.
            currentMenu = ScreenType.LabyrinthLevelPacksMenu;

            GameController.instance.gaLogScreen(GameController.gaScreenLevelPacksMenu);

            for (int i = levelItemsList.Count - 1; i >= 0; --i)
            {
                GameObject item = levelItemsList[i];

                Destroy(item);
                levelItemsList.Remove(item);
            }

            ActivateLevelsPanel();
        }
    }

    public void SettingsButtonTouched()
    {
        GameController.instance.DeleteAllObjects();

        creatorModeButton.gameObject.SetActive(false);
        labyrinthModeButton.gameObject.SetActive(false);
        StoreButton.gameObject.SetActive(false);
        SettingsButton.gameObject.SetActive(false);
        InfoButton.gameObject.SetActive(false);

        backButton.gameObject.SetActive(true);

        currentMenu = ScreenType.SettingsMenu;

        GameController.instance.gaLogScreen(GameController.gaScreenSettingsMenu);

        // A new settings panel is created on every entry and destroyed by BackButtonTouched, so
        // its listeners are always added to a fresh panel.
        settingsPanelScript = Instantiate(prefabSettingsPanel).GetComponent<SettingsPanelScript>();
        settingsPanelScript.gameObject.transform.SetParent(gameObject.transform, false);
        // The restore purchases button is shown and wired only on iPhone and macOS players.
        if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            settingsPanelScript.RestorePurchasesButton.gameObject.SetActive(true);
            settingsPanelScript.RestorePurchasesButton.onClick.AddListener(() =>
            {
                GameController.instance.GetComponent<CompleteProject.Purchaser>().RestorePurchases();
            });
        }
        settingsPanelScript.LanguageRuButton.onClick.AddListener(()=> 
        { 
            LanguageButtonTouched(Language.RU, settingsPanelScript); 
        });
        settingsPanelScript.LanguageEnButton.onClick.AddListener(() => 
        { 
            LanguageButtonTouched(Language.EN, settingsPanelScript); 
        });
        settingsPanelScript.ShowFPSButton.onClick.AddListener(() => 
        { 
            settingsPanelScript.ShowFPSButtonTouched(); 
        });

        GameController.instance.setVersionTextActive(true);
    }

    public void InfoButtonTouched()
    {
        GameController.instance.DeleteAllObjects();

        creatorModeButton.gameObject.SetActive(false);
        labyrinthModeButton.gameObject.SetActive(false);
        StoreButton.gameObject.SetActive(false);
        SettingsButton.gameObject.SetActive(false);
        InfoButton.gameObject.SetActive(false);

        backButton.gameObject.SetActive(true);

        currentMenu = ScreenType.AboutMenu;

        GameController.instance.gaLogScreen(GameController.gaScreenAboutMenu);

        aboutPanelScript = Instantiate(prefabAboutPanel).GetComponent<AboutPanelScript>();
        aboutPanelScript.gameObject.transform.SetParent(gameObject.transform, false);
    }

    public void LanguageButtonTouched(Language language, SettingsPanelScript settingsPanScript)
    {
        // Acts only when RU or EN is requested and differs from the current language; repeats and
        // other values do nothing.
        if ( (language == Language.RU && GameController.instance.global.language != Language.RU) ||
            (language == Language.EN && GameController.instance.global.language != Language.EN) )
        {
            GameController.instance.global.language = language;
            L.init(GameController.instance.global.language);
            // Saving waits for globalLoaded, which the failed-settings handlers below set. Until
            // then the change lives only in memory.
            if (GameController.instance.globalLoaded)
                Global.Save(GameController.instance.global, true);

            // Refreshes both the settings panel and this menu in the new language.
            settingsPanScript.setStrings();
            setStrings();

            GameController.instance.setLevelPackNames();
        }
    }

    public void TryLoadSettingsAgainButtonTouched()
    {
        // Retries reading the settings. On success it adopts them, reapplies language and pack
        // names, marks the settings loaded and closes the failure panel; otherwise it shows a
        // toast and keeps the panel.
        Global loadedGlobal = Global.Load(true);

        if (loadedGlobal != null)
        {
            GameController.instance.global = loadedGlobal;
            L.init(loadedGlobal.language);
            // Goes through GameController.instance.MenuCanvas, the registered menu, rather than
            // through this instance.
            GameController.instance.MenuCanvas.setStrings();
            GameController.instance.setLevelPackNames();
            GameController.instance.globalLoaded = true;
            CloseFailedLoadSettingsPanel();
        }
        else
        {
            Toast.Show(L.failedLoadSettings);
        }
    }

    public void CreateNewSettingsButtonTouched()
    {
        // Keeps the in-memory settings: globalLoaded is set before CloseFailedLoadSettingsPanel
        // runs InitAfterGlobalFullyLoaded, and the settings are saved afterwards.
        GameController.instance.globalLoaded = true;
        CloseFailedLoadSettingsPanel();
        Global.Save(GameController.instance.global, true);
    }

    private void CloseFailedLoadSettingsPanel()
    {
        // Does nothing when no failure panel exists, so InitAfterGlobalFullyLoaded runs only when
        // a panel is actually closed. The store button is restored only without global.ppb.
        if (GameController.instance.MenuCanvas.failedLoadSettingsPanel != null)
        {
            Destroy(GameController.instance.MenuCanvas.failedLoadSettingsPanel);
            GameController.instance.MenuCanvas.failedLoadSettingsPanel = null;
            GameController.instance.MenuCanvas.creatorModeButton.gameObject.SetActive(true);
            GameController.instance.MenuCanvas.labyrinthModeButton.gameObject.SetActive(true);
            GameController.instance.MenuCanvas.SettingsButton.gameObject.SetActive(true);
            GameController.instance.MenuCanvas.InfoButton.gameObject.SetActive(true);
            if (!GameController.instance.global.ppb)
            {
                GameController.instance.MenuCanvas.StoreButton.gameObject.SetActive(true);
            }
            GameController.instance.InitAfterGlobalFullyLoaded();
        }
    }

    private void ActivateUICanvas()
    {
        GameController.instance.UICanvas = Instantiate(GameController.instance.prefabUICanvas);
    }

    private void ActivateLabyrinthCanvas()
    {
        GameController.instance.LabyrinthCanvas =
            Instantiate(GameController.instance.prefabLabyrinthCanvas).GetComponent<LabyrinthCanvasScript>();
    }

    /// <summary>
    /// Clears the GameController reference, then destroys this menu. Unity applies Destroy at the
    /// end of the frame, so callers keep running and may still read this menu's fields.
    /// </summary>
    private void LeaveCanvas()
    {
        GameController.instance.MenuCanvas = null;
        Destroy(gameObject);
    }

    public void StoreButtonTouched()
    {
        // The store opens only while global.ppb is false, with an empty message.
        if(!GameController.instance.global.ppb){

            GameController.instance.OpenInAppPanel("");
        }
    }

}
