/*
 * Drives the game through the GameRun harness with scripted commands such as click, wait and key,
 * and checks the text that Screen returns for the main menu, settings, about panel, level pack
 * list and level list. Each test starts its own run, sometimes with a prepared data folder or
 * options such as the language. InProcess.Settings reads the saved settings back, which shows
 * whether a switch reached disk. Assertions made through GameRun.Last look only at the final
 * screen state, while the full Screen output also carries log lines such as the analytics screen
 * name.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 1–6: the start, settings, about, level packs and levels lists.</summary>
public class MenuTests
{
    [Fact]
    public void Start_ShowsTheMenuInTheSystemLanguageWithItsLevelBehind()
    {
        using GameRun g = new GameRun(null, "--language", "Russian");
        // With no commands, Screen returns the current state: the Russian menu labels plus the
        // platform of the level drawn behind the menu.
        string s = g.Screen();
        Assert.Contains("creatorModeButton: РЕЖИМ СОЗДАТЕЛЯ", s);
        Assert.Contains("labyrinthModeButton: РЕЖИМ ЛАБИРИНТА", s);
        Assert.Contains("platformWood -2.50 -1.50", s);
        Assert.Contains("[analytics] screen: Main Menu", s);
        // Any remaining STR_ text would mean a label key was shown untranslated.
        Assert.DoesNotContain("STR_", s);
        // The cross element's line ends in a number, and the same line must be gone after half a
        // second, so the background keeps changing while the menu is open.
        string cross = Regex.Match(s, @"cross 0.00 -1.80 \d+").Value;
        Assert.DoesNotContain(cross, g.Screen("wait 0.5"));
    }

    /// <summary>
    /// Builds a fresh data folder with both settings files corrupted and starts the game on it, so
    /// the failure panel comes up first; the caller disposes the returned run.
    /// </summary>
    static GameRun WithUnreadableSettings()
    {
        string data = GameRun.NewDataFolder();
        File.WriteAllText(Path.Combine(data, "s.ser"), "garbage");
        File.WriteAllText(Path.Combine(data, "sb.ser"), "garbage");
        return new GameRun(data);
    }

    [Fact]
    public void FailedSettings_TryAgainUsesWhatItLoads()
    {
        using GameRun g = WithUnreadableSettings();
        string s = g.Screen();
        Assert.Contains("FailedLoadText: The settings could not be loaded.", s);
        // While settings are unloaded, the main menu buttons must be absent from the final screen.
        Assert.DoesNotContain("creatorModeButton", GameRun.Last(s));

        // Valid settings in Russian with the FPS counter on and one best time, for level 01-03.
        string good = "<Global><version>1</version><language>RU</language><ppb>False</ppb><showFPS>True</showFPS><showTimerInLabyrinthMode>True</showTimerInLabyrinthMode>"
            + "<accelCorrectX>0.000</accelCorrectX><accelCorrectY>0.000</accelCorrectY><bestTimesLabyrinthLevels><p><k>01-03</k><v>12.000</v></p></bestTimesLabyrinthLevels></Global>";
        // The XML is passed through Global.EncDec with 33 before writing, so the file replaces the
        // garbage in the form the game loads.
        File.WriteAllText(Path.Combine(g.Data, "s.ser"), Global.EncDec(good, 33));
        // Try again must re-read the file the test just replaced, so the menu comes up in Russian
        // with the FPS counter.
        s = GameRun.Last(g.Screen("click TryLoadAgainButton", "wait 1"));
        Assert.Contains("creatorModeButton: РЕЖИМ СОЗДАТЕЛЯ", s);
        Assert.Contains("FPSCounter:", s);
        Assert.Contains("LanguageText: Язык", g.Screen("click SettingsButton"));
        s = g.Screen("click backButton", "click labyrinthModeButton");
        Assert.Contains("Набор уровней \"Обучение\"", s);
        // The single stored best time counts as one completed level out of nine in the tutorial
        // pack.
        Assert.Contains("Пройдено уровней 1/9", s);
    }

    [Fact]
    public void FailedSettings_CreateNewStartsFreshAndSaves()
    {
        using GameRun g = WithUnreadableSettings();
        // Create new discards the unreadable files, so the menu appears in the default English
        // with no failure text.
        string s = GameRun.Last(g.Screen("click CreateNewSettingsButton"));
        Assert.Contains("creatorModeButton: CREATOR MODE", s);
        Assert.DoesNotContain("FailedLoadText", s);
        // A fresh settings file is written straight away, holding the default ppb value.
        Assert.Contains("<ppb>False</ppb>", InProcess.Settings(g.Data));
    }

    [Fact]
    public void Settings_LanguageFpsAndTimerAreSwitchedAndSaved()
    {
        using GameRun g = new GameRun();
        // The wait of one second gives the FPS counter time to show a reading, which must have two
        // decimals.
        string s = GameRun.Last(g.Screen("click SettingsButton", "click LanguageRuButton", "click ShowFPSButton", "click ShowTimerInLabyrinthButton", "wait 1"));
        Assert.Contains("LanguageText: Язык", s);
        Assert.Contains("ShowFPSButton: ВКЛ", s);
        Assert.Contains("ShowTimerInLabyrinthButton: ВЫКЛ", s);
        Assert.Matches(@"FPSCounter: \d+\.\d\d FPS", s);
        // The default platform has no restore button; the next test runs as IPhonePlayer to get
        // it.
        Assert.DoesNotContain("RestorePurchasesButton", s);
        // Going back and into labyrinth mode checks that the new language reaches screens other
        // than settings.
        s = GameRun.Last(g.Screen("click backButton", "click labyrinthModeButton"));
        Assert.Contains("Набор уровней \"Обучение\"", s);
        string saved = InProcess.Settings(g.Data);
        Assert.Contains("<language>RU</language>", saved);
        Assert.Contains("<showFPS>True</showFPS>", saved);
        Assert.Contains("<showTimerInLabyrinthMode>False</showTimerInLabyrinthMode>", saved);
    }

    [Fact]
    public void Settings_AccelerometerCalibrationIsSavedAndRestoreOnlyOnApple()
    {
        using GameRun g = new GameRun(null, "--platform", "IPhonePlayer");
        // Calibrating after tilting by 0.3, -0.2 stores that tilt as the correction, so
        // accelCorrectX becomes 0.300.
        string s = g.Screen("tilt 0.3 -0.2", "click SettingsButton", "click AccelerometerCalibrateButton", "click RestorePurchasesButton");
        Assert.Contains("RestorePurchasesButton: Restore purchases", s);
        Assert.Contains("RestorePurchases continuing: True", s);
        Assert.Contains("<accelCorrectX>0.300</accelCorrectX>", InProcess.Settings(g.Data));
        // The default button resets the stored correction to zero.
        g.Screen("click AccelerometerDefaultButton");
        Assert.Contains("<accelCorrectX>0.000</accelCorrectX>", InProcess.Settings(g.Data));
    }

    [Fact]
    public void About_ShowsItsTextsInTheLanguageAndBackClosesIt()
    {
        using GameRun g = new GameRun();
        // The about panel replaces the main menu in the final screen, and back restores it.
        string s = GameRun.Last(g.Screen("click InfoButton"));
        Assert.Contains("CreatedText: Created", s);
        Assert.Contains("LevelDesignText: Level design", s);
        Assert.Contains("MoreOurGamesText: More of our games", s);
        Assert.DoesNotContain("creatorModeButton", s);
        s = GameRun.Last(g.Screen("click backButton"));
        Assert.DoesNotContain("CreatedText", s);
        Assert.Contains("creatorModeButton", s);
        using GameRun ru = new GameRun(null, "--language", "Russian");
        s = GameRun.Last(ru.Screen("click InfoButton"));
        Assert.Contains("CreatedText: Создано", s);
        Assert.Contains("LevelDesignText: Дизайн уровней", s);
        Assert.Contains("MoreOurGamesText: Другие наши игры", s);
    }

    [Fact]
    public void LevelPacks_ShowNameDifficultyAndProgress_LockedPacksOpenThePurchasePanel()
    {
        using GameRun g = new GameRun();
        // Each pack item prints its name and difficulty as text1 and its progress as text2.
        string s = g.Screen("click labyrinthModeButton");
        Assert.Contains("text1: Level pack \"Legacy\" (easy-hard)", s);
        Assert.Contains("text2: Levels completed 0/18", s);
        Assert.Contains("text1: Level pack \"Mind breaker\" (hard)", s);
        // Without premium, pack 4 is locked, so clicking it opens the purchase panel and no level
        // list appears.
        s = GameRun.Last(g.Screen("click LevelPackItem 4"));
        Assert.Contains("TitleText: This level pack comes with the premium pack", s);
        Assert.DoesNotContain("Level 1 (", s);
    }

    [Fact]
    public void Levels_ListTheLevelsOfAPack_BackReturnsToThePacks()
    {
        using GameRun g = new GameRun();
        // Pack 2 lists levels 12 and 13 but not 19, so level numbers carry on across packs.
        string s = GameRun.Last(g.Screen("click labyrinthModeButton", "click LevelPackItem 2"));
        Assert.Contains("text1: Level 12 (easy)", s);
        Assert.Contains("text1: Level 13 (normal)", s);
        Assert.DoesNotContain("Level 19", s);
        s = GameRun.Last(g.Screen("click backButton"));
        Assert.Contains("text1: Level pack \"Tutorial\" (easy)", s);
    }
}
