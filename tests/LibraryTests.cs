/*
 * Calls XMLParser, Global and L directly inside the test process, on a GameController built by
 * InProcess.Controller over a fresh data folder. Several tests switch the current culture to one
 * that writes decimals with a comma, to show that levels and settings stay readable whatever the
 * device culture. Others change static engine values such as the platform and acceleration and
 * restore them afterwards. The in-process collection keeps these tests from running in parallel
 * with one another, since they share that static state.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 23 and the text assets: XMLParser, Global and L called as a library.</summary>
[Collection("in-process")]
public class LibraryTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own folder and controller.
    /// </summary>
    readonly string data = GameRun.NewDataFolder();
    readonly GameController gc;
    /// <summary>A culture that writes 1.5 as "1,5", as many devices do.</summary>
    static readonly CultureInfo commaCulture = new CultureInfo("", false) { NumberFormat = { NumberDecimalSeparator = ",", NumberGroupSeparator = "." } };

    public LibraryTests()
    {
        gc = InProcess.Controller(data);
    }

    [Fact]
    public void XMLParser_SavesReadsChecksAndDeletesALevel()
    {
        List<ObjectData> level = new List<ObjectData> {
            new ObjectData { tag = "cross", x = 1.23456f, y = -2, angle = 45.06f, scale = 1, rotationSpeed = -40 },
            new ObjectData { tag = "gateButton", x = 0, y = 0, angle = 0, scale = 1.5f, percentageOfDotsToActivate = 0.4375f },
            new ObjectData { tag = "brush", x = 0, y = 1, angle = 0.004f, scale = 1.0004f, color = new Color32(255, 0, 0, 128) },
        };
        // Saving under the comma culture must still write points, rounded: 1.23456 becomes 1.235,
        // -2 becomes -2.000, and 45.06 becomes 45.1, angles keeping one decimal.
        CultureInfo.CurrentCulture = commaCulture;
        Assert.True(XMLParser.SaveXML("/lib.xml", level, true));
        Assert.True(XMLParser.FileExist("/lib.xml", true));
        Assert.True(XMLParser.FileExist(data + "/lib.xml", false));
        Assert.Contains("<X>1.235</X><Y>-2.000</Y><A>45.1</A>", File.ReadAllText(data + "/lib.xml"));
        // With the third argument true, "/lib.xml" resolves against the data folder, as FileExist
        // with false and the full path confirms.
        List<ObjectData> read = XMLParser.ReadXMLLevel("/lib.xml", false, true);
        Assert.Equal(new[] { "cross", "gateButton", "brush" }, read.Select(o => o.tag));
        Assert.Equal(1.235f, read[0].x);
        Assert.Equal(45.1f, read[0].angle);
        Assert.Equal(-40f, read[0].rotationSpeed);
        // Values come back as rounded when saved: 0.4375 reads 0.438, an angle of 0.004 reads 0
        // and a scale of 1.0004 reads 1, while the colour keeps red 255 and alpha 128.
        Assert.Equal(0.438f, read[1].percentageOfDotsToActivate);
        Assert.Equal(1.5f, read[1].scale);
        Assert.Equal(0f, read[2].angle);
        Assert.Equal(1f, read[2].scale);
        Assert.Equal(128, read[2].color.a);
        Assert.Equal(255, read[2].color.r);
        Assert.True(XMLParser.FileDelete("/lib.xml", true));
        Assert.False(XMLParser.FileExist("/lib.xml", true));
        // Once the file is deleted, reading returns null rather than throwing.
        Assert.Null(XMLParser.ReadXMLLevel("/lib.xml", false, true));
        // A built-in level is read by name with the second argument true, still under the comma
        // culture, which is reset only after the read.
        List<ObjectData> shipped = XMLParser.ReadXMLLevel("01-01", true, false);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(2, shipped.Count(o => o.tag == "start" || o.tag == "finish"));
        Assert.Equal(-3.6f, shipped[0].x);
    }

    [Fact]
    public void XMLParser_RefusesANewerLevelAndThrowsOnABrokenOne()
    {
        File.WriteAllText(data + "/new.xml", "<LP><Version>2</Version><L><E><T>box</T><X>0</X><Y>0</Y></E></L></LP>");
        // Version 2 is refused with null, while an element without coordinates throws, and
        // LoadLevel reports that same broken file as false.
        Assert.Null(XMLParser.ReadXMLLevel("/new.xml", false, true));
        File.WriteAllText(data + "/broken.xml", "<LP><Version>1</Version><L><E><T>box</T></E></L></LP>");
        Assert.ThrowsAny<System.Exception>(() => XMLParser.ReadXMLLevel("/broken.xml", false, true));
        Assert.False(gc.LoadLevel("/broken.xml", false, true, false, false));
    }

    [Fact]
    public void Global_SavesEncodedFallsBackToTheBackupAndRefusesANewerVersion()
    {
        Global global = new Global(SystemLanguage.Russian);
        Assert.Equal(Language.RU, global.language);
        global.bestTimesLabyrinthLevels.Add("02-03", 12.5f);
        global.accelCorrectX = 0.25f;
        // Save writes s.ser in encoded form, so the class name does not appear in the file text.
        Assert.True(Global.Save(global, true));
        Assert.DoesNotContain("Global", File.ReadAllText(data + "/s.ser"));

        // With s.ser corrupted, Load under the comma culture still recovers every value from the
        // backup sb.ser.
        File.WriteAllText(data + "/s.ser", "broken");
        CultureInfo.CurrentCulture = commaCulture;
        Global loaded = Global.Load(true);
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(Language.RU, loaded.language);
        Assert.Equal(12.5f, loaded.bestTimesLabyrinthLevels["02-03"]);
        Assert.Equal(0.25f, loaded.accelCorrectX);

        // The backup is turned back into text, its version raised to 2 and encoded again; with
        // s.ser still broken, Load now returns null.
        string newer = Global.EncDec(File.ReadAllText(data + "/sb.ser"), 33, false).Replace("<version>1</version>", "<version>2</version>");
        File.WriteAllText(data + "/sb.ser", Global.EncDec(newer, 33));
        Assert.Null(Global.Load(true));

        // With both files gone Load builds fresh settings, and a Ukrainian system language gives
        // Russian.
        File.Delete(data + "/s.ser");
        File.Delete(data + "/sb.ser");
        gc.systemLanguage = SystemLanguage.Ukrainian;
        Assert.Equal(Language.RU, Global.Load(true).language);
    }

    [Fact]
    public void L_LoadsBothLanguagesAndMarksWhatIsMissingOrEmpty()
    {
        Assert.True(L.init(Language.RU));
        Assert.Equal("Купить", L.buy);
        // A missing key yields STR_ with the name and _RU_NF, an empty name a fixed marker, and an
        // empty value STR_ with the name and _RU_EMPTY.
        Assert.Equal("STR_nothing_RU_NF", L.str("nothing"));
        Assert.Equal("NAME_OF_STRING_IS_EMPTY", L.str(""));
        L.strings["blank"] = "";
        Assert.Equal("STR_blank_RU_EMPTY", L.str("blank"));
        // init returns false for French and leaves the Russian strings loaded.
        Assert.False(L.init(Language.FR));
        Assert.Equal("Купить", L.buy);
        Assert.True(L.init(Language.EN));
        Assert.Equal("Buy", L.buy);

        Engine.makingPrefabs = true;
        InputField field = new GameObject("field").AddComponent<InputField>();
        Engine.makingPrefabs = false;
        // PrintAllStringNames writes into the field, for each string, both its declaration and the
        // str call that fills it.
        L.PrintAllStringNames(field);
        Assert.Contains("public static string buy;\n", field.text);
        Assert.Contains("buy = str(\"buy\");\n", field.text);
    }

    [Fact]
    public void Gravity_OnAHandheldTheTiltLessItsCalibrationSetsGravity_OnADesktopNot()
    {
        // FixedUpdate is private, so it is reached by reflection.
        MethodInfo fixedUpdate = typeof(GameController).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic);
        Input.acceleration = new Vector3(0.3f, -1f, 0);
        gc.global.accelCorrectX = 0.1f;
        Physics2D.gravity = new Vector2(0, -9.8f);
        fixedUpdate.Invoke(gc, null);
        // On the default desktop platform the tilt is ignored and gravity keeps its value.
        Assert.Equal(new Vector2(0, -9.8f), Physics2D.gravity);
        Application.platform = RuntimePlatform.Android;
        try
        {
            fixedUpdate.Invoke(gc, null);
            // On Android the x tilt of 0.3 less the calibration of 0.1 gives 0.2, and 0.2 times
            // 9.8 is 1.96, while the y tilt of -1 gives -9.8.
            Assert.Equal(new Vector2(0.2f * 9.8f, -9.8f), Physics2D.gravity);
        }
        finally
        {
            // The platform and acceleration are static, so they are put back even when the
            // assertion fails.
            Application.platform = RuntimePlatform.WindowsPlayer;
            Input.acceleration = Vector3.zero;
        }
    }

    [Fact]
    public void Strings_BothFilesHoldEveryKeyThatLReads()
    {
        // Every public static string of L must be filled in both English and Russian, with none
        // left as an STR_ marker or the not-loaded value.
        FieldInfo[] fields = typeof(L).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(string)).ToArray();
        foreach (Language language in new[] { Language.EN, Language.RU })
        {
            Assert.True(L.init(language));
            foreach (FieldInfo f in fields)
                Assert.DoesNotMatch("^STR_|^LOCALIZATION_NOT_LOADED$", (string)f.GetValue(null));
        }
    }

    [Fact]
    public void Levels_EveryBuiltInLevelIsPlayableAsALabyrinth()
    {
        // The five packs hold 9, 18, 18, 24 and 21 levels, 90 in all; each must be playable as a
        // labyrinth and keep every element within x ±4.2 and y ±2.5.
        int[] counts = { 9, 18, 18, 24, 21 };
        for (int pack = 1; pack <= 5; pack++)
        {
            for (int level = 1; level <= counts[pack - 1]; level++)
            {
                List<ObjectData> objects = XMLParser.ReadXMLLevel(gc.getResourceLabyrinthLevelName(pack, level), true, false);
                Assert.True(gc.checkIfLevelPlayableAsLabyrinth(objects), pack + "-" + level);
                Assert.All(objects, o => Assert.True(o.x >= -4.2f && o.x <= 4.2f && o.y >= -2.5f && o.y <= 2.5f));
            }
        }
        // Each tutorial level must contain the listed element, except level 3, which has no entry.
        string[] hints = { "finish", "fireBall", null, "icePlatform", "gateButton", "teleport", "airBall", "energeticBall", "generator" };
        for (int level = 1; level <= 9; level++)
            if (hints[level - 1] != null)
                Assert.Contains(XMLParser.ReadXMLLevel(gc.getResourceLabyrinthLevelName(1, level), true, false), o => o.tag == hints[level - 1]);
        // The main menu level also loads as a built-in resource.
        Assert.NotNull(XMLParser.ReadXMLLevel("mainMenuLevel1", true, false));
    }
}
