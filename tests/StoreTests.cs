/*
 * Tests the store panel, the timing of banner and interstitial ads, the analytics screen log and
 * the order in which Escape closes layers, all on a default run driven by GameRun scripts.
 * PremiumTests runs with premium data and checks what it unlocks: no store button, no ad log
 * lines, pack 5, the generator and the brush colour. Its last test skips GameRun and builds a
 * GameController in process. It raises the banner's leaving-application event through reflection
 * and captures Console output to see whether any ad is still shown.
 */
using System;
using System.IO;
using System.Reflection;
using GoogleMobileAds.Api;
using Xunit;

/// <summary>Jobs 18–22: the store, ads, analytics and Escape; and the jobs that need the premium pack.</summary>
public class StoreTests
{
    [Fact]
    public void Store_OpensThePanel_BuyIsDeclined_NotInterestedAndEscapeClose()
    {
        using GameRun g = new GameRun();
        // The store opens the premium panel, whose text lists what the pack includes.
        string s = GameRun.Last(g.Screen("click StoreButton"));
        Assert.Contains("TitleText: Premium pack", s);
        Assert.Contains("level pack Mind breaker", s);
        s = g.Screen("click BuyButton");
        // On this run the purchase is declined; the failure is shown as a toast and the panel
        // closes.
        Assert.Contains("Toast: OnPurchaseFailed: FAIL. Product: 'PremiumPackWin', PurchaseFailureReason: PaymentDeclined", s);
        Assert.DoesNotContain("BuyButton", GameRun.Last(s));
        Assert.Contains("BuyButton", g.Screen("click StoreButton"));
        Assert.DoesNotContain("BuyButton", GameRun.Last(g.Screen("click NotInterestedButton")));
        g.Screen("click StoreButton");
        s = GameRun.Last(g.Screen("key Escape"));
        Assert.DoesNotContain("BuyButton", s);
        Assert.Contains("creatorModeButton", s);
    }

    [Fact]
    public void Ads_BannerWaits60s_InterstitialsWait180sThen420sTimesShown()
    {
        using GameRun g = new GameRun();
        // Starting level 1 is the action that gives ads a chance to show.
        string play = "click LevelItem 1";
        // Right after start no banner appears, since 60 seconds have not passed.
        string s = g.Screen("click labyrinthModeButton", "click LevelPackItem 1", play, "click backButton");
        Assert.DoesNotContain("banner shown", s);
        // After 60 seconds the banner shows at the bottom, but no interstitial yet, since 180
        // seconds have not passed.
        s = g.Screen("wait 60", play, "click backButton");
        Assert.Contains("[ads] banner shown at Bottom", s);
        Assert.DoesNotContain("interstitial shown", s);
        // At 180 seconds in total, starting the level hides the banner; it must be the last log
        // line before the screen dump.
        s = g.Screen("wait 120", play);
        Assert.EndsWith("[ads] banner hidden", s.Substring(0, s.IndexOf("[screen]")).Trim());
        // Exactly one interstitial is counted by splitting the output on its log line.
        s = g.Screen("click backButton", play, "click backButton");
        Assert.Equal(1, s.Split("[ads] interstitial shown").Length - 1);
        // 400 seconds after that interstitial is under the 420-second gap, so none shows; another
        // 21 makes 421 and one shows.
        Assert.DoesNotContain("interstitial shown", g.Screen("wait 400", play, "click backButton"));
        Assert.Contains("interstitial shown", g.Screen("wait 21", play, "click backButton"));
    }

    [Fact]
    public void Analytics_LogsEachScreenAndEvent()
    {
        using GameRun g = new GameRun();
        string s = g.Screen("click SettingsButton", "click backButton", "click InfoButton", "click backButton", "click creatorModeButton", "click createButton 1",
            "click buttonShowElementsPanel", "click ExportButton", "key Escape", "click buttonShowElementsPanel", "click backButton", "click labyrinthButton 1");
        // Each name must be followed by a newline so that Creator Game is not matched as the start
        // of Creator Game Element Panel.
        foreach (string screen in new[] { "Main Menu", "Settings Menu", "About Menu", "Creator Slots Menu", "Creator Game", "Creator Game Element Panel", "Creator Game File Browser" })
            Assert.Contains("[analytics] screen: " + screen + "\n", s);
    }

    [Fact]
    public void Escape_ClosesTheTopLayerFirst_AndQuitsOnTheMainMenu()
    {
        using GameRun g = GameRun.InEditor();
        // Opens the elements panel, the locked generator's purchase panel and the export browser,
        // stacking several layers.
        g.Screen("click buttonShowElementsPanel", "click buttonGeneratorElement", "click InAppButton", "click ExportButton");
        // The first Escape removes the purchase panel and leaves the export browser open.
        string s = GameRun.Last(g.Screen("key Escape"));
        Assert.DoesNotContain("BuyButton", s);
        Assert.Contains("titleText: Choose a folder for export", s);
        // Then the browser closes, then the elements panel, then the editor returns to the slot
        // list.
        s = GameRun.Last(g.Screen("key Escape"));
        Assert.DoesNotContain("titleText: Choose", s);
        Assert.Contains("ImportButton", s);
        Assert.DoesNotContain("ImportButton", GameRun.Last(g.Screen("key Escape")));
        Assert.Contains("titleText: 1", GameRun.Last(g.Screen("key Escape")));
        // Escape dismisses the delete question without deleting, so the slot still offers Edit.
        s = GameRun.Last(g.Screen("click clearButton 1", "key Escape"));
        Assert.DoesNotContain("The level will be deleted", s);
        Assert.Contains("editButton: Edit", s);
        // From a running level, Escape steps back to the level list, then the pack list, then the
        // main menu.
        s = GameRun.Last(g.Screen("key Escape", "click labyrinthModeButton", "click LevelPackItem 1", "click LevelItem 1", "key Escape"));
        Assert.Contains("text1: Level 1 (easy)", s);
        Assert.Contains("text1: Level pack", GameRun.Last(g.Screen("key Escape")));
        Assert.Contains("creatorModeButton", GameRun.Last(g.Screen("key Escape")));
        // Escape on the main menu ends the game.
        g.Screen("key Escape");
        Assert.True(g.Exited());
    }
}

/// <summary>
/// xUnit runs tests in one collection one at a time, so their process-wide changes such as
/// Console.SetOut never overlap.
/// </summary>
[Collection("in-process")]
public class PremiumTests
{
    [Fact]
    public void Premium_HidesTheStoreAndUnlocksPacksSlotsAndElements()
    {
        using GameRun g = new GameRun(InProcess.PremiumData());
        string s = g.Screen("click StoreButton");
        // With premium data the store button is gone, so the click reports an error, and no ad
        // line is logged.
        Assert.Contains("error: nothing to click named StoreButton", s);
        Assert.DoesNotContain("[ads]", s);
        s = GameRun.Last(g.Screen("click labyrinthModeButton", "click LevelPackItem 5"));
        Assert.Contains("text1: Level 21 (hard)", s);
        // Builds slot 2 with a generator; its file is creatorSlot1.xml, so slot buttons count from
        // one and files from zero.
        s = g.Screen("click backButton", "click backButton", "click creatorModeButton", "click createButton 2",
            "click buttonShowElementsPanel", "click buttonGeneratorElement", "click buttonShowElementsPanel", "tap 0 0");
        Assert.True(File.Exists(Path.Combine(g.Data, "creatorSlot1.xml")));
        Assert.Equal(1, CreatorTests.Count(s, "generator"));
    }

    [Fact]
    public void BrushColour_IsPickedUsedSavedAndReadBack()
    {
        using GameRun g = GameRun.InEditor(InProcess.PremiumData());
        // The color command sets the picked colour, which the button shows as hex.
        string s = GameRun.Last(g.Screen("click buttonShowElementsPanel", "click buttonBrushElement", "click BrushColorButton", "color FF000080"));
        Assert.Contains("BrushColorButton: #FF000080", s);
        Assert.Contains("BrushColorText: Colour", s);
        // A stroke drawn from -1 0 to 0 0 is printed with the chosen colour.
        s = g.Screen("click buttonShowElementsPanel", "down -1 0", "drag 0 0", "up 0 0");
        Assert.Contains("brush -0.90 0.00 180 1.00 #FF000080", s);
        g.Screen("click saveLeveleButton", "click backButton");
        // Saving writes the colour into the slot file as a C element, and reopening slot 1 reads
        // it back.
        Assert.Contains("<C>FF000080</C>", File.ReadAllText(Path.Combine(g.Data, "creatorSlot0.xml")));
        Assert.Contains("brush -0.90 0.00 180 1.00 #FF000080", g.Screen("click editButton 1"));
    }

    [Fact]
    public void Ads_AClickThatLeavesTheAppStopsBannerAndInterstitials()
    {
        // Builds the controller directly on a new data folder so private ad state can be reached.
        GameController gc = InProcess.Controller(GameRun.NewDataFolder());
        GMA gma = gc.GetComponent<GMA>();
        // init runs before reading bannerView, which the next line takes from the private field.
        gma.init();
        object banner = typeof(GMA).GetField("bannerView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gma);
        // The event's backing delegate is invoked by hand, as the ad library would when a banner
        // click leaves the app.
        MulticastDelegate leaving = (MulticastDelegate)typeof(BannerView).GetField("OnAdLeavingApplication", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(banner);
        leaving.DynamicInvoke(banner, EventArgs.Empty);
        Assert.True(gc.clickedBanner);
        // Console output is captured because shown ads are only visible as log lines; finally puts
        // the real console back even if a call throws.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            gc.ShowInterstitial(false);
            gc.SetBannerVisibility(true, false);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.DoesNotContain("interstitial shown", output.ToString());
        Assert.DoesNotContain("banner shown", output.ToString());
    }
}
