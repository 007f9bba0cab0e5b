/*
 * Drives the example host's menu scene with the same text commands Program.Run takes, then checks
 * screen activity, button state, saved PlayerPrefs and printed lines. Each test calls Start, which
 * writes PlayerPrefs.txt before building the scene, so the saved values seed what Awake and Start
 * read. Console output goes into one StringWriter, and Run clears it first so it returns only what
 * its own commands printed. The Engine, the PlayerPrefs file, Console and the billing instance are
 * all static and shared, hence the assembly attribute turning off parallel runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job through the scenes that the host example builds, driven by its own commands.</summary>
public class JobTests
{
    readonly StringWriter output = new StringWriter();
    Menus_Script_Handler menu;
    Garage garage => menu.garage.GetComponent<Garage>();

    public JobTests()
    {
        // The billing instance is static and one test sets paying, so each test starts unpaid.
        PELDERIXInAppPurchases.instance.paying = false;
        // xUnit makes a new instance for each test, so each test redirects Console into its own
        // writer.
        System.Console.SetOut(output);
    }

    void Start(string prefs = "")
    {
        // The given key=value lines replace whatever an earlier test left in the file.
        File.WriteAllText("PlayerPrefs.txt", prefs);
        menu = Program.BuildMenu();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands) Program.Run(command);
        return output.ToString();
    }

    static bool On(GameObject button) => button.GetComponent<Button>().interactable;

    [Fact]
    public void MenuStartShowsLoadingScreenThenBannerAndHonoursSavedFlags()
    {
        Start();
        Assert.True(menu.loadingScreenObject.activeSelf);
        // Nineteen frames (1.9 s) show no banner, while the twentieth frame, at 2 s, does.
        Assert.DoesNotContain("banner", Run("wait 1.9"));
        Assert.Contains("Ad: banner shown", Run("wait 0.1"));
        Assert.False(menu.loadingScreenObject.activeSelf);

        // With ComingFromGP saved, the menu opens car selection and deletes the key, so reading it
        // back gives the -1 default.
        Start("ComingFromGP=1\nRemoveAds=1");
        Assert.True(menu.carSelection_screen.activeSelf);
        Assert.Equal(-1, PlayerPrefs.GetInt("ComingFromGP", -1));
        Assert.False(menu.RemoveAdsButton.activeSelf);
        Assert.DoesNotContain("banner", Run("wait 2"));
    }

    [Fact]
    public void EscapeShowsExitAdOnMainMenuOnly()
    {
        Start();
        Assert.Contains("Ad: exit ad", Run("key Escape"));
        // Once play has left the main menu, Escape shows no exit ad; BackButton returns to the
        // menu and brings it back.
        Assert.DoesNotContain("exit ad", Run("playButton", "key Escape"));
        Assert.Contains("Ad: exit ad", Run("BackButton", "key Escape"));
    }

    [Fact]
    public void ScreensFollowPlaySelectAndBack()
    {
        Start();
        Run("playButton");
        Assert.True(menu.carSelection_screen.activeSelf && menu.garage.activeSelf);
        Assert.False(menu.main_menu_screen.activeSelf);
        Run("BackButton");
        Assert.True(menu.main_menu_screen.activeSelf);
        Assert.False(menu.carSelection_screen.activeSelf || menu.garage.activeSelf);

        Run("playButton", "SelectButton");
        Assert.Equal(0, PlayerPrefs.GetInt("Selected_Car", -1));
        Assert.True(menu.level_selection.activeSelf);
        Assert.False(menu.carSelection_screen.activeSelf || menu.garage.activeSelf);
        Run("backButton");
        Assert.True(menu.main_menu_screen.activeSelf);
        Assert.False(menu.level_selection.activeSelf);
    }

    [Fact]
    public void LevelSelectionOpensUnlockedLevels()
    {
        Start("unlockLevel=3");
        Run("playButton", "SelectButton");
        // With unlockLevel=3, the first three buttons are on with their locks hidden, and the
        // fourth stays locked.
        Assert.Equal(new[] { true, true, true, false }, menu.level.Take(4).Select(On));
        Assert.Equal(new[] { false, false, false, true }, menu.level.Take(4).Select(l => l.transform.GetChild(0).gameObject.activeSelf));
        Assert.True(menu.unlockAllButton.activeSelf);

        // At 20 unlocked levels, the unlock-all button is hidden.
        Start("unlockLevel=20");
        Run("playButton");
        Assert.False(menu.unlockAllButton.activeSelf);
    }

    WeatherSystem PlayLevel(int level)
    {
        Start();
        // PlayLevel hides the banner, saves the level and loads Level1, which replaces the menu,
        // so Single finds the one new WeatherSystem.
        Assert.Contains("Ad: banner hidden", Run("PlayLevel " + level));
        Assert.Equal(level, PlayerPrefs.GetInt("Selected_level"));
        return Object.FindObjectsOfType<WeatherSystem>().Single();
    }

    void AssertSky(WeatherSystem.Weather weather)
    {
        // Both Skybox components, the camera's and Background's, must carry the chosen weather's
        // material.
        Assert.Equal(new[] { weather.skybox, weather.skybox }, Object.FindObjectsOfType<Skybox>().Select(s => s.material));
        Assert.Equal(weather.skyGradient, RenderSettings.ambientSkyColor);
        Assert.Equal(weather.equatorGradient, RenderSettings.ambientEquatorColor);
        Assert.Equal(weather.groundGradient, RenderSettings.ambientGroundColor);
    }

    [Fact]
    public void PlayLevelLoadsLevel1WithTheLevelsSky()
    {
        var weather = PlayLevel(4);
        Assert.True(weather.SkyFbx.activeSelf);
        Assert.Equal(2000, weather.rcccam.GetComponent<Camera>().far);

        // PlayLevel rebuilds the menu each time, so each reading comes from a fresh Level1. Level
        // 4 expects SkyFbx on and far 2000; level 2 expects SkyFbx off, far 250 and weathers[3];
        // level 7 expects weathers[0].
        weather = PlayLevel(2);
        Assert.False(weather.SkyFbx.activeSelf);
        Assert.Equal(250, weather.rcccam.GetComponent<Camera>().far);
        AssertSky(weather.weathers[3]);

        weather = PlayLevel(7);
        AssertSky(weather.weathers[0]);
    }

    [Fact]
    public void WatchingVideoToPlayLoadsThatLevel()
    {
        Start();
        Assert.Contains("LoadLevel Level1", Run("WatchVideToPlayLevel 5"));
        Assert.Equal(5, PlayerPrefs.GetInt("Selected_level"));
        Assert.NotNull(GameObject.Find("rcccam"));
    }

    [Fact]
    public void WatchingVideoForCoinsAdds300()
    {
        Start("Coins=50");
        // The stub fires the rewarded-video event at once. Here it must add coins without loading
        // a level: 50 + 300 = 350, shown in the garage text.
        Assert.DoesNotContain("LoadLevel", Run("playButton", "WatchVideoClicked"));
        Assert.Equal(350, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("350", garage.coinsText.text);
    }

    [Fact]
    public void PurchasesChangeNothingUnpaidAndUnlockWhenPaid()
    {
        Start();
        Run("playButton", "SelectButton");
        var asked = Run("RemoveAdsButtonPressed", "unlockAllButtonPressed");
        Assert.Contains("Purchase requested: remove_ads", asked);
        Assert.Contains("Purchase requested: unlock_all", asked);
        Assert.True(menu.RemoveAdsButton.activeSelf && menu.unlockAllButton.activeSelf);
        Assert.False(On(menu.level[1]));
        // A sum of 0 means neither remove-ads nor the unlock of car 2 was saved.
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds") + PlayerPrefs.GetInt("unlockcar2"));

        PELDERIXInAppPurchases.instance.paying = true;
        Run("RemoveAdsButtonPressed", "unlockAllButtonPressed");
        Assert.False(menu.RemoveAdsButton.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("RemoveAds"));
        // Once RemoveAds is saved, two seconds pass with no banner.
        Assert.DoesNotContain("banner", Run("wait 2"));
        Assert.False(menu.unlockAllButton.activeSelf);
        Assert.All(menu.level, level => Assert.True(On(level)));
        Assert.All(Enumerable.Range(1, 8), car => Assert.Equal(1, PlayerPrefs.GetInt("unlockcar" + car)));
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Start();
        var printed = Run("rateUSButton", "moreAppsButton", "fbClicked", "utubeClicked", "PrivacyPolicy");
        // The OpenURL lines are compared in the order the five commands ran.
        Assert.Equal(new[]
        {
            ConsoliAds.Instance.RateUsURL(),
            "https://play.google.com/store/apps/developer?id=Example+Studio&hl=en",
            "https://www.facebook.com/examplestudio",
            "https://www.youtube.com/user/examplestudio",
            "http://examplestudio.example/privacy-policy/",
        }, printed.Split('\n').Where(line => line.StartsWith("OpenURL ")).Select(line => line.Substring(8).Trim()));
    }

    [Fact]
    public void DialogsOpenAndCrossClosesThem()
    {
        Start();
        Run("SettingActive", "abouActive");
        Assert.True(menu.settingDialogue.activeSelf && menu.aboutusDialogue.activeSelf);
        Run("crossButton");
        Assert.False(menu.settingDialogue.activeSelf || menu.aboutusDialogue.activeSelf);
    }

    [Fact]
    public void CarouselStepsBetweenCarsWithArrowsOffMeanwhile()
    {
        Start();
        // OnBackButton on the first car leaves the left arrow off.
        Run("playButton", "OnBackButton");
        Assert.False(On(garage.left));
        Run("OnNextButton");
        // Both arrows go off while the switch plays out. The buy price and the locked dialog show
        // at once, but the old car stays visible until 1.5 s.
        Assert.False(On(garage.left) || On(garage.right));
        Assert.Equal("$ 500", garage.buyText.text);
        Assert.True(garage.Lockeddialoge.activeSelf);
        Assert.False(garage.selectButton.activeSelf);
        Run("wait 1.4");
        Assert.True(garage.totalobjects[0].activeSelf);
        Run("wait 0.1");
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 8).Where(i => garage.totalobjects[i].activeSelf));
        Assert.Equal(new[] { 1 }, Enumerable.Range(0, 8).Where(i => garage.properties[i].activeSelf));
        Assert.False(On(garage.right));
        // By 2.5 s after the click, both arrows are back on.
        Run("wait 1");
        Assert.True(On(garage.left) && On(garage.right));

        // Six more steps reach carNo 7, the eighth car. One further click leaves it there with the
        // right arrow off.
        for (int car = 2; car < 8; car++) Run("OnNextButton", "wait 2.5");
        Run("OnNextButton");
        Assert.Equal(7, garage.carNo);
        Assert.False(On(garage.right));
    }

    [Fact]
    public void BuyingCarTakesCoinsOnlyWhenEnough()
    {
        Start("Coins=600");
        // 600 coins minus 500 for the second car leaves 100. The garage text is expected as "
        // 100", with a leading space.
        Run("playButton", "OnNextButton", "wait 2.5", "BuyButtonClicked");
        Assert.Equal(1, PlayerPrefs.GetInt("unlockcar2"));
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.Equal(" 100", garage.coinsText.text);
        Assert.False(garage.Lockeddialoge.activeSelf);
        Assert.True(garage.selectButton.activeSelf);

        // The third car costs 1000, more than the 100 left, so nothing is saved and the locked
        // dialog stays.
        Run("OnNextButton", "wait 2.5", "BuyButtonClicked");
        Assert.Equal(0, PlayerPrefs.GetInt("unlockcar3"));
        Assert.Equal(100, PlayerPrefs.GetInt("Coins"));
        Assert.True(garage.Lockeddialoge.activeSelf);
    }
}
