// Store: browse, get or update an item, buy a paid item, and the rules they rest on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NetCheckout;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
    /// <summary>
    /// Store prefix: wait for the start scenes, open the Store, and give its item list four seconds
    /// to arrive.
    /// </summary>
    const string ToStore = "wait 12;click buttonStore;wait 4;";

    /// <summary>
    /// Regex.Escape makes part match literally, so dots and brackets count as plain characters.
    /// Matches do not overlap.
    /// </summary>
    static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    // No exception thrown by the store's scripts, and the host did not stop on a missing object.
    static void NoStoreFault(string output)
    {
        // A stack frame from any store script, or an unhandled exception, fails the test.
        Assert.DoesNotMatch(@"at (UIStore|DialogsStore|StoreBanner|quabeTixCheckout|ToggleProcessors|LanguageManager)\.|Unhandled exception", output);
    }

    [Fact]
    public void J6_BrowseShowsItemsPricesInfoAndBannerLink()
    {
        // Browsing shows the item list, opens the info panel, then clicks the banner, which must
        // open the shop URL.
        string output = Run.Example(ToStore + "show;click InfoButton;show;click Banner");
        Assert.Contains("Scene Store", output);
        Assert.Contains("Title: Cape Bay", output);
        Assert.Contains("Description: A sandy cape with a beach and a point.", output);
        Assert.Contains("Price: Free", output);
        Assert.Contains("Price: US $2.99", output);
        Assert.Contains("StoreInfo: Get new locations", output);
        Assert.Contains("OpenURL https://www.kiteshop.example/Kiteboarding", output);
        NoStoreFault(output);
    }

    [Fact]
    public void J7_GetFreeItemDownloadsAndRecordsIt()
    {
        string home = Run.NewHome();
        string output = Run.Example(ToStore + "click Cape Bay;wait 4;show", home: home);
        Assert.Contains("GetAssetBundle terrains.capebay", output);
        // Getting Cape Bay appends "|TER1" to the purchase record, which starts empty on a new
        // home.
        Assert.Equal("|TER1", Run.SavedPrefs(home)["ChickenLoop"]);
        Assert.Contains("Status: Installed", output);
        NoStoreFault(output);
    }

    /// <summary>
    /// Lazy starts the web server once per test process, on the first in-process Store test, and
    /// all of them share it.
    /// </summary>
    static readonly Lazy<string> web = new Lazy<string>(() => WebStandIn.Start(WebStandIn.DefaultRoot));

    // In-process, so the test's own call can approve the order the store is about to create.
    static string InStore(Action<UIStore> beforeItems, Action then, string until)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured so the game's logs can be searched. The finally block
        // restores the console even when a wait or assertion throws.
        Console.SetOut(output);
        try
        {
            // HOME and KITE_WEB must be set before Host.Start so the game reads the fresh home and
            // the shared server.
            Environment.SetEnvironmentVariable("HOME", Run.NewHome());
            Environment.SetEnvironmentVariable("KITE_WEB", web.Value);
            Host.Start();
            StandInPlayer.LoadScene("Store");
            // beforeItems runs before the items are built, so a change such as disablePaidItems
            // applies to them.
            beforeItems(UnityEngine.Object.FindObjectOfType<UIStore>());
            // Coral Reef appearing means the item list has been built.
            WaitFor(() => Host.Find("Coral Reef") != null);
            then();
            WaitFor(() => output.ToString().Contains(until));
            // An extra half second lets work that follows the awaited log line finish.
            Host.Wait(0.5f);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static void WaitFor(Func<bool> done)
    {
        // Polls in 0.1-second steps for up to 20 seconds. On timeout it returns quietly and the
        // assertions that follow fail.
        for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 20; ) Host.Wait(0.1f);
    }

    [Theory]
    [InlineData("Stripe")]
    [InlineData("PayPal")]
    public void J8_BuyPaidItemRecordsAndRegistersThePurchase(string processor)
    {
        string order = null;
        // fillAmount starts at 0, so ending at 1 shows the download bar was filled.
        string output = InStore(store => store.downloading.fillAmount = 0f, () =>
        {
            Host.Click(processor);
            // The id of the order about to be created is read and approved before Coral Reef is
            // clicked, so checkout completes at once.
            order = StandInClient.NextOrderIdForTest;
            StandInClient.ApproveForTest(order, "rider@example.com");
            Host.Click("Coral Reef");
        }, "registerItem.php");
        Assert.Contains("Order window: You are about to buy Coral Reef for $2.99.", output);
        // The Buy label in the current language must appear in brackets.
        Assert.Contains("[" + LanguageManager.GetText("Buy") + "]", output);
        Assert.Contains("|TER2", PlayerPrefs.GetString("ChickenLoop"));
        Assert.Contains("GetAssetBundle terrains.coralreef", output);
        Assert.Contains("POST /Kiteboarding/Store/registerItem.php", output);
        // The registration carries the processor, the order id, item TER2, its title and the
        // approving e-mail.
        Assert.Contains("order=" + processor + " " + order + " item=TER2 title=Coral Reef email=rider@example.com", output);
        Assert.Equal(1f, UnityEngine.Object.FindObjectOfType<UIStore>().downloading.fillAmount);
        Assert.DoesNotContain("There was an error", output);
        NoStoreFault(output);
    }

    [Fact]
    public void PaidItemsDisabledShowNoPriceAndCannotBeChosen()
    {
        // An empty until string is already in the output, so the wait ends at once.
        InStore(store => store.disablePaidItems = true, () => { }, "");
        Text paid = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.text == "Coral Reef");
        Assert.False(paid.GetComponentInParent<Button>().interactable);
        // The paid item's price text must be empty, and the banner must still get its sprite.
        Assert.Equal("", paid.transform.parent.Find("Price").GetComponent<Text>().text);
        Assert.NotNull(GameObject.Find("Banner").GetComponent<Image>().sprite);
    }

    [Fact]
    public void FailedCheckoutSwitchesProcessorOnceAndRecordsNothing()
    {
        string home = Run.NewHome();
        // Running out of process, nothing approves the order, so checkout fails with both
        // processors.
        string output = Run.Example(ToStore + "click Coral Reef;wait 3", home: home);
        Assert.Contains("Order window: You are about to buy Coral Reef", output);
        Assert.Equal(1, Count(output, "There was an error with Stripe. Please try again with PayPal."));
        Assert.Equal(1, Count(output, "There was an error with PayPal. Please try again with Stripe."));
        // Each processor is tried once and reports a failed unlock, two in all.
        Assert.Equal(2, Count(output, "OnUnlock False"));
        Assert.DoesNotContain("registerItem", output);
        Assert.DoesNotContain("TER2", Run.SavedPrefs(home).GetValueOrDefault("ChickenLoop", ""));
        NoStoreFault(output);
    }

    // Both locations got, the terrain button pressed on every frame while they load: each stays in the cycle.
    [Fact]
    public void LocationsLoadedWhileTheTerrainButtonIsPressedStayChoosable()
    {
        InStore(store => { }, () =>
        {
            StandInClient.ApproveForTest(StandInClient.NextOrderIdForTest, "rider@example.com");
            Host.Click("Coral Reef");
        }, "registerItem.php");
        Host.Click("Cape Bay");
        WaitFor(() => PlayerPrefs.GetString("ChickenLoop").Contains("TER1"));
        StandInPlayer.LoadScene("Settings");
        Host.Wait(0.1f);
        UISettings settings = UnityEngine.Object.FindObjectOfType<UISettings>();
        // Clicks ButtonTerrain after each 0.02-second wait until both bought locations are loaded,
        // or 20 seconds pass.
        for (var clock = Stopwatch.StartNew(); settings.realLocations.Length < 2 && clock.Elapsed.TotalSeconds < 20; Host.Click("ButtonTerrain")) Host.Wait(0.02f);
        // Null entries are mapped to null names, so a location that was dropped shows up in the
        // failure message.
        Assert.Equal(new[] { "Cape Bay", "Coral Reef" }, settings.realLocations.Select(l => l ? l.name : null));
    }

    [Fact]
    public void ProcessorSwitchWithNoPendingOrderOpensNone()
    {
        string output = Run.Example(ToStore + "click PayPal;wait 1;click Stripe;wait 1");
        Assert.DoesNotContain("Order window", output);
        NoStoreFault(output);
    }

    [Fact]
    public void PurchasedItemNotCachedShowsUpdateAndUpdatesOnce()
    {
        string list = File.ReadAllText(Path.Combine(WebStandIn.DefaultRoot, "Kiteboarding/Store/items.txt"));
        // The served item list is cached in prefs and Cape Bay is already recorded, but its bundle
        // is not in the cache, so its status reads Update.
        string home = Run.HomeWith("StoreItems=" + list, "ChickenLoop=|TER1");
        string output = Run.Example(ToStore + "show;click Cape Bay;wait 4;show;click Cape Bay;wait 1", home: home);
        Assert.Contains("Status: Update", output);
        Assert.Contains("Status: Installed", output);
        // The first click fetches the bundle once; the second click on the installed item must not
        // fetch it again.
        Assert.Equal(1, Count(output, "GetAssetBundle terrains.capebay"));
        Assert.Equal("|TER1", Run.SavedPrefs(home)["ChickenLoop"]);
        NoStoreFault(output);
    }

    [Fact]
    public void ItemTextsFollowTheLoadedLanguage()
    {
        // Language 1 is expected to give the French description.
        string output = Run.Example(ToStore + "show", home: Run.HomeWith("Language=1"));
        Assert.Contains("Description: Un cap de sable avec une plage et une pointe.", output);
    }

    [Fact]
    public void CachedListEndingInANewlineShowsItsItemsOffline()
    {
        string list = File.ReadAllText(Path.Combine(WebStandIn.DefaultRoot, "Kiteboarding/Store/items.txt"));
        // The cached list with an extra trailing newline must still give its items while offline.
        string output = Run.Example(ToStore + "show", offline: true, home: Run.HomeWith("StoreItems=" + list + "\n"));
        Assert.Contains("Title: Coral Reef", output);
        NoStoreFault(output);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void OfflineStoreShowsTheCachedListElseTheInternetMessage(bool visitedOnline)
    {
        string home = Run.NewHome();
        // The online visit stores the item list for the offline run that follows.
        if (visitedOnline) Run.Example(ToStore, home: home);
        string output = Run.Example(ToStore + (visitedOnline ? "show;click Cape Bay;wait 1;" : "") + "show", offline: true, home: home);
        Assert.Equal(visitedOnline, output.Contains("Title: Cape Bay"));
        Assert.Contains("InternetText: No internet connection.", output);
        // Offline, clicking Cape Bay must not request any bundle.
        Assert.DoesNotContain("GetAssetBundle", output);
        NoStoreFault(output);
    }
}
