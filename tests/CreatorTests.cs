/*
 * Drives the game's creator mode end to end through GameRun. Each test starts a fresh child
 * process already inside the editor of the first slot, then sends click, tap, drag and key
 * commands. It checks either the printed screen text or the XML files the game writes into that
 * run's own data folder. Count and GameRun.Last look only at the final screen block, while plain
 * Contains checks on the whole output also see toasts shown during the batch. Each test disposes
 * its run, which deletes the folder.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Jobs 10–16: the creator slots, the editor and the file browser.</summary>
public class CreatorTests
{
    /// <summary>
    /// Counts occurrences in the final screen of the tag with two spaces before and one after, the
    /// way placed elements are listed, so "plate" does not match a longer tag that merely starts
    /// with plate.
    /// </summary>
    public static int Count(string screen, string tag)
    {
        return Regex.Matches(GameRun.Last(screen), "  " + tag + " ").Count;
    }

    [Fact]
    public void Slots_CreatePlayClearAndThePremiumSlots()
    {
        using GameRun g = GameRun.InEditor();
        // InEditor pressed createButton 1 and the file created is creatorSlot0.xml, so buttons
        // count from 1 while slot files count from 0; the premium check below relies on
        // createButton 2 meaning creatorSlot1.xml.
        Assert.True(File.Exists(Path.Combine(g.Data, "creatorSlot0.xml")));
        string s = GameRun.Last(g.Screen("click backButton"));
        Assert.Contains("editButton: Edit", s);
        Assert.Contains("labyrinthButton: Play as labyrinth", s);
        // The new slot holds neither a start nor a finish, so playing it as a labyrinth is
        // refused.
        Assert.Contains("needs a start and a finish", g.Screen("click labyrinthButton 1"));
        s = GameRun.Last(g.Screen("click clearButton 1"));
        Assert.Contains("titleText: The level will be deleted", s);
        // Cancelling the confirmation must leave the slot file in place; only the yes button
        // deletes it.
        g.Screen("click cancelButton");
        Assert.True(File.Exists(Path.Combine(g.Data, "creatorSlot0.xml")));
        g.Screen("click clearButton 1", "click yesButton");
        Assert.False(File.Exists(Path.Combine(g.Data, "creatorSlot0.xml")));
        // Slot 2 is a premium slot: pressing create there shows the premium notice instead of
        // writing creatorSlot1.xml.
        s = GameRun.Last(g.Screen("click createButton 2"));
        Assert.Contains("TitleText: This slot comes with the premium pack", s);
        Assert.False(File.Exists(Path.Combine(g.Data, "creatorSlot1.xml")));
    }

    [Fact]
    public void Slots_ALevelWithStartAndFinishPlaysAsALabyrinth()
    {
        using GameRun g = GameRun.InEditor();
        // Each element is picked by opening the elements panel, choosing the element and toggling
        // the panel again before tapping the field; the start goes to (-3, 0), the finish to (3,
        // 0), and the level is saved before leaving the editor.
        g.Screen("click buttonShowElementsPanel", "click buttonStartElement", "click buttonShowElementsPanel", "tap -3 0",
            "click buttonShowElementsPanel", "click buttonFinishElement", "click buttonShowElementsPanel", "tap 3 0", "click saveLeveleButton", "click backButton");
        string s = GameRun.Last(g.Screen("click labyrinthButton 1"));
        // The ball appears exactly at the saved start position.
        Assert.Contains("bronzeBall -3.00 0.00", s);
        s = g.Screen("move bronzeBall 3 0");
        Assert.Contains("Toast: Congratulations, level complete!", s);
        // Winning a creator level must not write the settings file s.ser, where built-in levels
        // record their best times.
        Assert.False(File.Exists(Path.Combine(g.Data, "s.ser")));
    }

    [Fact]
    public void Editor_PlacesInsideOnlyDragsPlatesDeletesAndSaves()
    {
        using GameRun g = GameRun.InEditor();
        string s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click buttonBoxElement"));
        Assert.Contains("TitleText: BOX", s);
        // Three taps with the box selected leave only two boxes, because the tap at (5, 5) is
        // refused.
        s = g.Screen("click buttonShowElementsPanel", "tap 0 0", "tap 5 5", "tap 1 1");
        Assert.Equal(2, Count(s, "box"));
        // Two taps with the finish selected still leave a single finish on the field.
        s = g.Screen("click buttonShowElementsPanel", "click buttonFinishElement", "click buttonShowElementsPanel", "tap 2 2", "tap -2 2");
        Assert.Equal(1, Count(s, "finish"));
        // A press at (-1, -1) dragged to (0, -1) lays three plates along the path, not one.
        s = g.Screen("click buttonShowElementsPanel", "click buttonPlateElement", "click buttonShowElementsPanel", "down -1 -1", "drag 0 -1", "wait 0.1", "up 0 -1");
        Assert.Equal(3, Count(s, "plate"));
        s = g.Screen("click buttonShowElementsPanel", "click buttonMazeElement", "click buttonShowElementsPanel");
        Assert.True(Count(s, "mazeWall") > 20);
        // In delete mode, deleteLastButton removes every maze wall at once, although the maze
        // added more than 20.
        s = g.Screen("click buttonShowElementsPanel", "click deleteButton", "click deleteLastButton");
        Assert.Equal(0, Count(s, "mazeWall"));
        // Still in delete mode: the tap removes the box at (0, 0) and the drag along y = -1 from x
        // = -0.86 to -0.3 removes all three plates, leaving only the box at (1, 1).
        s = g.Screen("click buttonShowElementsPanel", "tap 0 0", "down -0.86 -1", "drag -0.58 -1", "drag -0.3 -1", "up -0.3 -1");
        Assert.Equal(1, Count(s, "box"));
        Assert.Equal(0, Count(s, "plate"));
        Assert.Contains("Toast: Level saved", g.Screen("click saveLeveleButton"));
        // The saved file writes coordinates with three decimals, so the remaining box appears as X
        // 1.000.
        Assert.Contains("<T>box</T><X>1.000</X>", File.ReadAllText(Path.Combine(g.Data, "creatorSlot0.xml")));
        s = g.Screen("click buttonShowElementsPanel", "click deleteAllButton");
        Assert.Equal(0, Count(s, "box"));
        s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click backButton"));
        // The level is left after deleteAll without saving; the slot list title then reads 1.
        Assert.Contains("titleText: 1", s);
    }

    [Fact]
    public void Editor_PremiumElementsShowTheNoticeAndAreNotPlaced()
    {
        using GameRun g = GameRun.InEditor();
        // Picking a premium element only shows the notice; the tap that follows shows a toast and
        // places nothing.
        string s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click buttonGeneratorElement"));
        Assert.Contains("InAppText: This element comes with the premium pack", s);
        s = g.Screen("click buttonShowElementsPanel", "tap 0 0");
        Assert.Contains("Toast: This element comes with the premium pack", s);
        Assert.Equal(0, Count(s, "generator"));
    }

    [Fact]
    public void Editor_TheEditCircleTurnsAndScalesSnapsAndSetsTheCrossSpeed()
    {
        using GameRun g = GameRun.InEditor();
        // The wood platform goes to the origin; key U is sent before the tap that selects it, as
        // in the cross setup below, and that tap brings up the edit circle.
        g.Screen("click buttonShowElementsPanel", "click buttonWoodPlatformElement", "click buttonShowElementsPanel", "tap 0 0", "key U");
        string s = GameRun.Last(g.Screen("tap 0 0"));
        // The circle's position is read from the screen rather than hard-coded, so the drag starts
        // exactly where the game drew it.
        Match circle = Regex.Match(s, @"uiCircle (-?\d+\.\d\d) (-?\d+\.\d\d)");
        Assert.True(circle.Success);
        // Dragging the circle to (1.03, 0.03) turns the platform to 270 degrees and shows a scale
        // of 1.11, while its centre stays at the origin.
        s = GameRun.Last(g.Screen("down " + circle.Groups[1].Value + " " + circle.Groups[2].Value, "drag 1.03 0.03", "up 1.03 0.03"));
        Assert.Contains("platformWood 0.00 0.00 270 1.11", s);
        g.Screen("click saveLeveleButton");
        // The file stores the angle with one decimal and a scale of 1.66, a different figure from
        // the 1.11 on the screen for the same platform.
        Assert.Contains("<A>270.0</A><S>1.66</S>", File.ReadAllText(Path.Combine(g.Data, "creatorSlot0.xml")));
        // Key H puts the angle back to 0 and keeps the scale.
        s = GameRun.Last(g.Screen("key H"));
        Assert.Contains("platformWood 0.00 0.00 0 1.11", s);
        // Grabbing the platform 0.3 to the right of its centre and dropping at (1, 1) leaves the
        // centre at exactly 1.00 1.00, not offset by the grab distance.
        s = GameRun.Last(g.Screen("down 0.3 0", "drag 1 1", "up 1 1"));
        Assert.Contains("platformWood 1.00 1.00", s);

        g.Screen("click buttonShowElementsPanel", "click buttonCrossElement", "click buttonShowElementsPanel", "tap -2 -1", "key U", "tap -2 -1");
        // A short downward drag just above the selected cross at x = -2, from y 0.14 to -0.1, sets
        // its rotation speed to -40, reported as a toast.
        s = g.Screen("down -2 0.14", "drag -2 -0.1", "up -2 -0.1");
        Assert.Contains("Toast: Rotation speed = -40", s);
    }

    [Fact]
    public void Editor_DynamicElementsArePulledNotMoved_AndEditingCanBeSwitchedOff()
    {
        using GameRun g = GameRun.InEditor();
        // The first tap, before any element is chosen, places a tennis ball at (-2, 0); a stone
        // platform follows at (2, 0).
        g.Screen("tap -2 0", "click buttonShowElementsPanel", "click buttonStonePlatformElement", "click buttonShowElementsPanel", "tap 2 0", "key U");
        // Dragging from the ball to (-1, 1) does not move it: its printed position stays where it
        // was placed.
        string s = GameRun.Last(g.Screen("down -2 0", "drag -1 1", "up -1 1"));
        Assert.Contains("tennisBall -2.00 0.00", s);
        s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click SettingsButton"));
        Assert.Contains("EditKinematicObjectsButton: ON", s);
        // Three toggles switch off kinematic editing, angle snapping and dynamic editing, after
        // which each button reads OFF.
        s = GameRun.Last(g.Screen("click EditKinematicObjectsButton", "click AutoSnapAngleButton", "click EditDynamicObjectsButton"));
        Assert.Contains("EditKinematicObjectsButton: OFF", s);
        Assert.Contains("AutoSnapAngleText: Snap angle", s);
        Assert.Contains("AutoSnapAngleButton: OFF", s);
        Assert.Contains("EditDynamicObjectsButton: OFF", s);
        // With kinematic editing off, tapping and dragging the stone platform neither opens the
        // edit circle nor moves it.
        s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "tap 2 0", "down 2 0", "drag 1 -1", "up 1 -1"));
        Assert.DoesNotContain("uiCircle", s);
        Assert.Contains("platformStone 2.00 0.00", s);
    }

    [Fact]
    public void Gravity_ManualModeSetsGravityFromThePanel()
    {
        using GameRun g = GameRun.InEditor();
        string s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click GravityButton"));
        Assert.Contains("TitleText: Gravity settings", s);
        Assert.Contains("AccelerometerDefaultGravityButton: Default", s);
        s = GameRun.Last(g.Screen("click ManualGravityButton"));
        Assert.Contains("ManualGravityText: Force = 9.80 (x = 0.00; y = -9.80)", s);
        // Manual gravity starts at 9.80 straight down; dragging the control from (0.6, 0) to (0.6,
        // 0.6) gives x = y = 4.90, and the force 6.93 is their length, the square root of 4.90² +
        // 4.90².
        s = GameRun.Last(g.Screen("down 0.6 0", "drag 0.6 0.6", "up 0.6 0.6"));
        Assert.Contains("ManualGravityText: Force = 6.93 (x = 4.90; y = 4.90)", s);
        // Zeroing x leaves y at 4.90, and zeroing y as well brings the force to 0.
        s = GameRun.Last(g.Screen("click ManualGrXToZeroButton"));
        Assert.Contains("(x = 0.00; y = 4.90)", s);
        s = GameRun.Last(g.Screen("click ManualGrYToZeroButton"));
        Assert.Contains("Force = 0.00 (x = 0.00; y = 0.00)", s);
    }

    [Fact]
    public void FileBrowser_ExportThenImportIntoAnotherSlot()
    {
        using GameRun g = GameRun.InEditor();
        g.Screen("click buttonShowElementsPanel", "click buttonWoodPlatformElement", "click buttonShowElementsPanel", "tap 1 1",
            "click buttonShowElementsPanel", "click buttonTennisBallElement", "click buttonShowElementsPanel", "tap -1 -1");
        // The export chooser lists creatorSlot0.xml, so it opens on the data folder.
        string s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click ExportButton"));
        Assert.Contains("titleText: Choose a folder for export", s);
        Assert.Contains("DirectoryItem: creatorSlot0.xml", s);
        // The typed name gets .xml added and is written to the data folder; the toast gives the
        // full path and the chooser closes.
        s = g.Screen("type fileNameInputField mine", "click okButton");
        string file = Path.Combine(g.Data, "mine.xml");
        Assert.Contains("Toast: Level exported to file " + file, s);
        Assert.DoesNotContain("titleText: Choose", GameRun.Last(s));
        // Read back through XMLParser with a full path and both flags false, the export yields the
        // two elements in the order they were placed.
        Assert.Equal(new[] { "platformWood", "tennisBall" }, XMLParser.ReadXMLLevel(file, false, false).Select(o => o.tag));

        // Clearing slot 1 and creating it again gives an empty level to import into.
        g.Screen("click buttonShowElementsPanel", "click backButton", "click clearButton 1", "click yesButton", "click createButton 1");
        Assert.Equal(0, Count(g.Screen(), "platformWood"));
        // After waiting for the list to load, clicking the second directory entry twice imports
        // the exported file, and both elements return at their exported positions.
        s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click ImportButton", "wait 1", "click DirectoryItem 2", "click DirectoryItem 2"));
        Assert.Contains("platformWood 1.00 1.00", s);
        Assert.Contains("tennisBall -1.00 -1.00", s);
        g.Screen("click saveLeveleButton");
        Assert.Contains("<T>tennisBall</T>", File.ReadAllText(Path.Combine(g.Data, "creatorSlot0.xml")));

        // A file that is not a level fails to import with an error toast and leaves the current
        // level unchanged.
        File.WriteAllText(Path.Combine(g.Data, "notalevel.xml"), "hello");
        s = g.Screen("click ImportButton", "wait 1", "click DirectoryItem 3", "click okButton");
        Assert.Contains("Toast: Error while importing the file", s);
        Assert.Contains("platformWood 1.00 1.00", GameRun.Last(s));
        // A well-formed level holding a premium generator brings up the premium pack dialog, and
        // no generator reaches the screen.
        File.WriteAllText(Path.Combine(g.Data, "premium.xml"), "<LP><Version>1</Version><L><E><T>generator</T><X>0</X><Y>0</Y></E></L></LP>");
        s = GameRun.Last(g.Screen("click ImportButton", "wait 1", "click DirectoryItem 4", "click okButton"));
        Assert.Contains("TitleText: Premium pack", s);
        Assert.DoesNotContain("generator", s);
    }

    [Fact]
    public void FileBrowser_ANameWithADotIsRefused_EscapeCloses()
    {
        using GameRun g = GameRun.InEditor();
        // A name with a dot is refused: the chooser stays open and no file besides the slot file
        // is written.
        string s = g.Screen("click buttonShowElementsPanel", "click ExportButton", "type fileNameInputField my.level", "click okButton");
        Assert.Contains("Toast: The file name can't contain a dot", s);
        Assert.Contains("titleText: Choose a folder for export", GameRun.Last(s));
        Assert.Equal(new[] { "creatorSlot0.xml" }, Directory.GetFiles(g.Data, "*.xml").Select(Path.GetFileName));
        // Escape closes the chooser and returns to the elements panel with its import button.
        s = GameRun.Last(g.Screen("key Escape"));
        Assert.DoesNotContain("titleText: Choose", s);
        Assert.Contains("ImportButton: Import", s);
    }
}
