/*
 * Drives the game's menus and a level through Host. Each test resets the shared static state,
 * builds the menu scene with saved prefs through Load or a level through Host.Level, and then
 * clicks lines through Play, one 0.1 s frame per line. Checks read objects by name: whether they
 * are active in their hierarchy, label texts, sprite names, saved ints and the console text
 * collected in log. Tests run one at a time so they never share the object list, prefs file or
 * console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-ins hold static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's menus and level parts, run through the example host's scenes and clicks.</summary>
public class GameTests
{
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before each one. DeleteAll
    /// also rewrites the prefs file in the working directory, and console output from here on goes
    /// to this test's log only.
    /// </summary>
    public GameTests()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        Console.SetOut(log);
    }

    static void Load(params (string key, int value)[] prefs)
    {
        // Prefs are saved before the scene is built, so they are already stored when the first
        // frame runs the scripts' Start.
        foreach (var pref in prefs)
            PlayerPrefs.SetInt(pref.key, pref.value);
        Host.Menu();
        Engine.Frame(0.1f);
    }

    static void Play(params string[] lines)
    {
        // One frame follows each click, as in the host's loop, so each click's results are in
        // place before the next line.
        foreach (var line in lines)
        {
            Host.Click(line);
            Engine.Frame(0.1f);
        }
    }

    /// <summary>
    /// First throws when no object has that name. Inactive objects are found too, so Shown can
    /// report them as hidden.
    /// </summary>
    static GameObject Get(string name) => Engine.objects.First(o => o.name == name);
    static bool Shown(string name) => Get(name).activeInHierarchy;
    static string Text(string name) => Get(name).GetComponent<Text>().text;
    static string Sprite(string name) => Get(name).GetComponent<Image>().sprite.name;
    static AudioSource Sound(string name) => Get(name).GetComponent<AudioSource>();
    static bool Playing(string sound) => Sound(sound).isPlaying;
    static int Pref(string key) => PlayerPrefs.GetInt(key);

    [Fact]
    public void PlayAndSettingsOpenTheirMenus()
    {
        Load();
        // After one frame only the main menu, the one marked shownOnStart, is still active.
        Assert.True(Shown("MainMenu") && !Shown("LevelsMenu") && !Shown("CarsMenu") && !Shown("SettingsMenu"));
        Play("MainMenu Play");
        Assert.True(Shown("LevelsMenu") && !Shown("MainMenu") && Playing("OkSound"));
        Play("LevelsMenu Back", "MainMenu Settings");
        Assert.True(Shown("SettingsMenu") && !Shown("MainMenu"));
    }

    [Fact]
    public void ExitQuits()
    {
        Load();
        Play("MainMenu Exit");
        Assert.Contains("application quit", log.ToString());
    }

    [Fact]
    public void RateAppOpensTheStorePage()
    {
        Load();
        Play("MainMenu RateApp");
        Assert.Contains("open URL: market://details?id=com.example.hills", log.ToString());
    }

    [Fact]
    public void LeaderboardsSignInFirstThenSendTheScore()
    {
        Load(("total_Score", 42));
        Play("MainMenu ShowLeaderboards");
        // The first click only signs in and prints no score. The second sends the saved
        // total_Score of 42 and shows the board.
        Assert.DoesNotContain("score", log.ToString());
        Play("MainMenu ShowLeaderboards");
        Assert.Contains("score 42 sent to YOUR_LEADERBOARD_ID", log.ToString());
        Assert.Contains("leaderboard YOUR_LEADERBOARD_ID: best 42", log.ToString());
    }

    [Fact]
    public void LevelsShowPriceWhileLockedAndNumberOnceBought()
    {
        // A saved 3 marks level 2 as bought, the same value the purchase test below saves; level 1
        // stays locked.
        Load(("Level2", 3), ("Coins", 7));
        Play("MainMenu Play");
        Assert.Equal("7", Text("LevelsCoins"));
        Assert.True(Shown("Level1Price") && !Shown("Level1Number"));
        Assert.Equal(("100", "LevelLocked"), (Text("Level1Price"), Sprite("Level1")));
        Assert.True(Shown("Level2Number") && !Shown("Level2Price"));
        Assert.Equal(("3", "LevelOpen"), (Text("Level2Number"), Sprite("Level2")));
    }

    [Fact]
    public void LockedLevelIsBoughtWithEnoughCoins()
    {
        Load(("Coins", 150));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 1");
        // Level 1 costs 100, so 150 coins leave 50, and its number shows 2, the index plus one.
        Assert.Equal((50, 3), (Pref("Coins"), Pref("Level1")));
        Assert.True(Shown("Level1Number") && !Shown("Level1Price"));
        Assert.Equal(("2", "LevelOpen", "50"), (Text("Level1Number"), Sprite("Level1"), Text("LevelsCoins")));
        Assert.True(Shown("LevelsMenu"));
    }

    [Fact]
    public void BoughtLevelOpensTheCarsAndBackReturns()
    {
        Load(("Level2", 3));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 2");
        Assert.True(Shown("CarsMenu") && !Shown("LevelsMenu") && Playing("OkSound"));
        // SelectedLevel holds the index that was clicked, here 2.
        Assert.Equal(2, Pref("SelectedLevel"));
        Play("CarsMenu Back");
        Assert.True(Shown("LevelsMenu") && !Shown("CarsMenu"));
        Play("LevelsMenu Back");
        Assert.True(Shown("MainMenu") && !Shown("LevelsMenu"));
    }

    [Fact]
    public void CarsOpenOnTheSavedCarAndWrapAtBothEnds()
    {
        // Car 1 is owned and saved as chosen, so the menu opens on it with no price shown.
        Load(("Car1", 3), ("CarID", 1), ("Coins", 9));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 0");
        Assert.True(Shown("Car1") && !Shown("Car0") && !Shown("CarPrice"));
        Assert.Equal("9", Text("CarsCoins"));
        Play("CarsMenu NextCar");
        Assert.True(Shown("Car2") && !Shown("Car1") && Shown("CarPrice"));
        Assert.Equal(("500", "Buy"), (Text("CarPrice"), Sprite("SelectButton")));
        // From car 2, NextCar wraps to car 0; PrevCar from car 0 then wraps back to car 2.
        Play("CarsMenu NextCar");
        Assert.True(Shown("Car0") && !Shown("Car2") && !Shown("CarPrice"));
        Assert.Equal("Select", Sprite("SelectButton"));
        Play("CarsMenu PrevCar");
        Assert.True(Shown("Car2") && !Shown("Car0"));
    }

    [Fact]
    public void CarIsBoughtThenSelected()
    {
        Load(("Coins", 250));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 0", "CarsMenu NextCar", "CarsMenu OnCarSelect");
        // Car 1 costs 200, so 250 coins leave 50. The first select buys the car; the second
        // chooses it and opens upgrades.
        Assert.Equal((50, 3), (Pref("Coins"), Pref("Car1")));
        Assert.Equal(("50", "Select"), (Text("CarsCoins"), Sprite("SelectButton")));
        Assert.False(Shown("CarPrice"));
        Play("CarsMenu OnCarSelect");
        Assert.Equal((1, 1), (Pref("SelectedCar"), Pref("CarID")));
        Assert.True(Shown("UpgradesMenu") && !Shown("CarsMenu") && Shown("Car1"));
    }

    [Fact]
    public void UpgradesShowLevelsAndPricesOfTheSavedCar()
    {
        Load(("Car1", 3), ("CarID", 1), ("Engine1", 2), ("Tires1", 1), ("Coins", 9));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 0", "CarsMenu OnCarSelect");
        // Engine level 2 has used both of its prices, so MAX shows without a coin. Tires at level
        // 1 show the second price, 80.
        Assert.Equal(("2/2", "MAX", "1/2", "80", "9"), (Text("EngineLevel"), Text("EnginePrice"), Text("TiresLevel"), Text("TiresPrice"), Text("UpgradesCoins")));
        Assert.True(!Shown("EngineCoin") && Shown("TiresCoin") && Shown("Car1"));
    }

    [Fact]
    public void UpgradeSpendsCoinsAndRaisesTheCarsLevel()
    {
        Load(("Coins", 100));
        // Upgrade 1 is the tires, first priced 40: 100 coins leave 60, and the next price shown is
        // 80.
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 0", "CarsMenu OnCarSelect", "UpgradesMenu Upgrade 1");
        Assert.Equal((60, 1), (Pref("Coins"), Pref("Tires0")));
        Assert.Equal(("1/2", "80", "60"), (Text("TiresLevel"), Text("TiresPrice"), Text("UpgradesCoins")));
        Assert.True(Playing("OkSound"));
        Play("UpgradesMenu Back");
        Assert.True(Shown("CarsMenu") && !Shown("UpgradesMenu"));
    }

    [Fact]
    public void UpgradeAtMaxDoesNothingAndMaxStaysShownOnTheNextVisit()
    {
        Load(("Car1", 3), ("Engine0", 2), ("Engine1", 2), ("Tires1", 1), ("Coins", 1000));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 0", "CarsMenu OnCarSelect");
        // The log length before the click lets the next check prove that an upgrade at max prints
        // nothing, not even a sound.
        int before = log.ToString().Length;
        Play("UpgradesMenu Upgrade 0");
        Assert.Equal((1000, 2), (Pref("Coins"), Pref("Engine0")));
        Assert.Equal("", log.ToString().Substring(before));
        // Back on the cars menu, NextCar moves from car 0 to car 1, whose own saved levels then
        // show: engine full, tires at 1.
        Play("UpgradesMenu Back", "CarsMenu NextCar", "CarsMenu OnCarSelect");
        Assert.Equal(("MAX", "1/2"), (Text("EnginePrice"), Text("TiresLevel")));
    }

    [Fact]
    public void BuyingWithTooFewCoinsSpendsNothing()
    {
        Load(("Coins", 30));
        // 30 coins are below every price used here: level 100, car 200 and engine 50.
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 1");
        Assert.True(Shown("Level1Price") && Playing("ErrorSound"));
        Play("LevelsMenu OnLevelSelect 0", "CarsMenu NextCar", "CarsMenu OnCarSelect");
        Assert.True(Shown("CarPrice") && Shown("CarsMenu"));
        Play("CarsMenu PrevCar", "CarsMenu OnCarSelect", "UpgradesMenu Upgrade 0");
        Assert.Equal("0/2", Text("EngineLevel"));
        // Splitting on the text gives one more piece than there are matches, so this counts three
        // error sounds, one for each refused buy.
        Assert.Equal(3, log.ToString().Split("sound: ErrorSound").Length - 1);
        Assert.Equal((30, 0, 0, 0), (Pref("Coins"), Pref("Level1"), Pref("Car1"), Pref("Engine0")));
    }

    [Fact]
    public void StartGameSavesTheCoinsAndLoadsTheSelectedLevel()
    {
        Load(("Level1", 3), ("Coins", 77));
        Play("MainMenu Play", "LevelsMenu OnLevelSelect 1", "CarsMenu OnCarSelect");
        // Taken before the load, which destroys the menu scene; the held objects keep their last
        // state.
        var (ok, loading) = (Sound("OkSound"), Get("LoadingMenu"));
        // Clicked without a frame, so the checks see the state right after the load. Level index 1
        // gives scene 2, since the menu is scene 0.
        Host.Click("UpgradesMenu StartGame");
        Assert.True(ok.isPlaying && loading.activeSelf);
        Assert.Equal(77, Pref("AllScoreTemp"));
        Assert.Contains("load scene 2", log.ToString());
        // The level was built during the click by the loader set in Menu, and no menu object is
        // left.
        Assert.True(GameObject.FindObjectOfType<CarController>() && !GameObject.FindObjectOfType<MainMenu>());
    }

    [Fact]
    public void SoundControllerPlaysMusicAndRemovesLeftoverLevelMusic()
    {
        // Made before the scene so the first frame finds it. The implicit bool of Object is false
        // once the object is destroyed.
        var leftover = new GameObject("LevelMusic(Clone)");
        Load();
        Assert.False(leftover);
        Assert.True(Playing("Music"));
        Play("SoundController SetMusicVolume 0.5");
        Assert.Equal(0.5f, Sound("Music").volume);
    }

    [Fact]
    public void SoundEffectsAreOffWhileSfxIsNot3()
    {
        Load();
        var sounds = SoundController.Instance;
        sounds.PlaySound(sounds.okSound);
        // An SFX value other than 3 turns effects off; SetSoundEnabled reads it again.
        PlayerPrefs.SetInt("SFX", 0);
        sounds.SetSoundEnabled();
        sounds.StopSound(sounds.okSound);
        sounds.PlayRandomSound(new[] { sounds.errorSound });
        Assert.True(!Playing("OkSound") && !Playing("ErrorSound"));
        PlayerPrefs.SetInt("SFX", 3);
        sounds.SetSoundEnabled();
        sounds.PlayRandomSound(new[] { sounds.errorSound });
        sounds.StopSound(sounds.okSound);
        Assert.True(!Playing("OkSound") && Playing("ErrorSound"));
    }

    /// <summary>
    /// The car that Host.Level builds at x 2.
    /// </summary>
    static float CarX => Get("Car").transform.position.x;

    [Fact]
    public void CarInputDrivesTheCarOnlyAfterTheFirstMoment()
    {
        Host.Level(1);
        // A Gas in the third frame leaves the car at 2; a Gas in the fifth frame moves it.
        Play("", "", "CarInput Gas", "");
        Assert.Equal(2, CarX);
        Play("", "CarInput Gas");
        Assert.True(CarX > 2);
        float x = CarX;
        Play("CarInput Brake");
        Assert.True(CarX < x);
        // After the release and one more frame, the car holds its place over the next frame.
        Play("CarInput ReleaseGasBrake", "");
        x = CarX;
        Play("");
        Assert.Equal(x, CarX);
    }

    [Fact]
    public void CameraKeepsTheCarAtItsViewportPoint()
    {
        Host.Level(1);
        Play("", "", "", "", "CarInput Gas", "", "");
        var point = Get("Camera").GetComponent<Camera>().WorldToViewportPoint(Get("Car").transform.position);
        // Rounded to three places so that float error in the camera's following does not fail the
        // check.
        Assert.Equal((0.3f, 0.5f), ((float)Math.Round(point.x, 3), (float)Math.Round(point.y, 3)));
    }

    [Fact]
    public void ItemsSitOneAboveTheGroundUnderTheMoverAndNoneOverTheGap()
    {
        Host.Level(1);
        // The empty line runs Start first. The fuel spawner then holds its mover and one more
        // child, and the coin spawner its mover and two more.
        Play("", "ComplexSpawner GenerateItems");
        var fuel = Get("FuelSpawner").transform;
        var coins = Get("CoinSpawner").transform;
        Assert.Equal((2, 3), (fuel.childCount, coins.childCount));
        // Fuel steps are fixed: 4, 10, 14, 18, 24 (over the gap), 28, 32, 38.
        var fuelItems = Enumerable.Range(0, fuel.GetChild(1).childCount).Select(i => fuel.GetChild(1).GetChild(i).position);
        Assert.Equal(new[] { 4f, 10, 14, 18, 28, 32, 38 }, fuelItems.Select(p => p.x));
        // Each item's expected y is the ground top under its x plus one.
        var items = Engine.objects.Where(o => o.name.StartsWith("Fuel ") || o.name.StartsWith("Coin ")).Select(o => o.transform.position);
        // The example's ground: top 0 on x 0 to 11, 1 on 11 to 22, a gap, 0 on 26 to 40.
        Assert.All(items, p => Assert.Equal(p.x <= 11 ? 1 : p.x <= 22 ? 2 : p.x >= 26 && p.x <= 40 ? 1 : float.NaN, p.y));
        // After generating, the coin mover is back at x 0.
        Assert.Equal(0, Get("CoinMover").transform.position.x);
        Play("ComplexSpawner RemoveItems");
        // RemoveItems leaves only each spawner's mover, as its first child.
        Assert.Equal(("FuelMover", "CoinMover"), (fuel.GetChild(0).name, coins.GetChild(0).name));
        Assert.Equal((1, 1), (fuel.childCount, coins.childCount));
        // Two prefabs: every draw picks one of them.
        coins.GetComponent<ItemSpawner>().Items = new[] { Get("Coin1"), Get("Coin5") };
        for (int i = 0; i < 20; i++)
            Play("ComplexSpawner GenerateItems");
        // Twenty rounds with two prefabs must not throw, since a throw would show as "error:" in
        // the log.
        Assert.DoesNotContain("error:", log.ToString());
    }

    [Fact]
    public void RightMouseButtonSavesAScreenshot()
    {
        Host.Level(1);
        Play("Mouse1");
        // Substring(12) drops the "screenshot: " prefix, leaving the path that was written.
        var path = log.ToString().Split('\n').Single(l => l.StartsWith("screenshot: ")).Substring(12).Trim();
        Assert.StartsWith("E:\\Screenshots\\Hill\\screen", path);
        Assert.True(File.Exists(path));
        // The log must hold "OK" at the start of a line.
        Assert.Contains("\nOK", log.ToString());
    }
}
