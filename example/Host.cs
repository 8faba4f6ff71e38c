// The example host: does the engine's part for the game's scripts, as Unity can't run here. It builds
// the scenes' objects as the scenes would, runs frames of 0.1 s and turns each typed line into a click:
// "<object> <method> [argument]", a key's name (Mouse1), or an empty line that only lets time pass.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public static class Host
{
    /// <summary>
    /// Reads lines until input ends or Application.Quit raises quitting. Each line becomes one
    /// click, then exactly one 0.1 s frame, then a printout of what changed on screen.
    /// </summary>
    static void Main()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Menu();
        var screen = new Dictionary<GameObject, string>();
        // The first pass uses an empty line, so nothing is clicked. The first frame only runs
        // Start on the menus, hiding all but the main menu before any input is read.
        for (string line = ""; line != null && !quit; line = Console.ReadLine())
        {
            Click(line);
            Engine.Frame(0.1f);
            // screen keeps the previous descriptions, so Show prints only the differences, not the
            // whole scene each frame.
            screen = Show(screen);
        }
    }

    /// <summary>The menu scene (scene 0).</summary>
    public static void Menu()
    {
        // LoadSceneAsync clears every object and then calls this loader, so Level builds the level
        // with the index that was asked for.
        SceneManager.loader = Level;
        var sound = Add<SoundController>("SoundController");
        sound.okSound = Add<AudioSource>("OkSound", sound.transform);
        sound.errorSound = Add<AudioSource>("ErrorSound", sound.transform);
        sound.music = Add<AudioSource>("Music", sound.transform);

        var main = Add<MainMenu>("MainMenu");
        var levels = Add<LevelsMenu>("LevelsMenu");
        var cars = Add<CarsMenu>("CarsMenu");
        var upgrades = Add<UpgradesMenu>("UpgradesMenu");
        // Only the main menu is marked, so every other menu hides itself in its first Start.
        main.shownOnStart = true;
        main.appUrl = "market://details?id=com.example.hills";
        main.levelsMenu = levels;
        main.settingsMenu = Add<BaseMenu>("SettingsMenu");
        // prevMenu and nextMenu chain the menus in order: main, levels, cars, upgrades, then a
        // plain BaseMenu for loading.
        levels.prevMenu = main;
        levels.nextMenu = cars;
        cars.prevMenu = levels;
        cars.nextMenu = upgrades;
        upgrades.prevMenu = cars;
        upgrades.nextMenu = Add<BaseMenu>("LoadingMenu");

        levels.enabledSprite = new Sprite { name = "LevelOpen" };
        levels.disabledSprite = new Sprite { name = "LevelLocked" };
        levels.prices = new[] { 0, 100, 300 };
        levels.coinsText = Label("LevelsCoins", levels.transform);
        levels.levelButtons = new LevelButton[3];
        for (int i = 0; i < 3; i++)
        {
            // The chained assignment stores the button in the array and also keeps it in button
            // for the lines below.
            var button = levels.levelButtons[i] = Add<LevelButton>("Level" + i, levels.transform);
            button.gameObject.AddComponent<Image>().sprite = levels.enabledSprite;
            // Level 0 starts with its number "1" and no price. The others start with an empty
            // number and a shown price.
            button.numberText = Label("Level" + i + "Number", button.transform, i == 0 ? "1" : "");
            button.priceText = Label("Level" + i + "Price", button.transform);
            button.priceText.gameObject.SetActive(i != 0);
        }

        // Both menus share one array, so the car shown while choosing is the same object the
        // upgrades menu uses.
        cars.cars = upgrades.cars = new GameObject[3];
        for (int i = 0; i < 3; i++)
            cars.cars[i] = Make("Car" + i, null, false);
        cars.prices = new[] { 0, 200, 500 };
        cars.priceText = Label("CarPrice", cars.transform);
        cars.coinsText = Label("CarsCoins", cars.transform);
        cars.selectSprite = new Sprite { name = "Select" };
        cars.buySprite = new Sprite { name = "Buy" };
        cars.selectButton = Add<Button>("SelectButton", cars.transform);
        cars.selectButton.gameObject.AddComponent<Image>().sprite = cars.selectSprite;

        upgrades.coinsText = Label("UpgradesCoins", upgrades.transform);
        upgrades.upgrades = new[] { Upgrade(upgrades, "Engine", 50, 100), Upgrade(upgrades, "Tires", 40, 80) };
    }

    static UpgradesMenu.UpgradeItem Upgrade(UpgradesMenu menu, string name, params int[] prices)
    {
        var item = new UpgradesMenu.UpgradeItem { name = name, prices = prices };
        item.levelText = Label(name + "Level", menu.transform);
        item.priceText = Label(name + "Price", menu.transform);
        // The coin image is a child of the price label, so it also counts as hidden whenever that
        // label's object is inactive, through activeInHierarchy.
        Add<Image>(name + "Coin", item.priceText.transform);
        return item;
    }

    /// <summary>A level (scene 1 and up); each is built alike. The ground's tops: 0 on x 0 to 11,
    /// 1 on 11 to 22, a gap, then 0 on 26 to 40.</summary>
    public static void Level(int index)
    {
        // The car starts at (2, 1), one unit above the ground top of 0 beneath it.
        Add<CarController>("Car").transform.position = new Vector3(2, 1, 0);
        var camera = Add<Camera>("Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<SmoothFollow2D>();
        Add<CarInput>("CarInput");
        Ground("Ground0", 0, 11, 0);
        Ground("Ground1", 11, 22, 1);
        Ground("Ground2", 26, 40, 0);

        // Prefabs is inactive, so the item prefabs made under it stay inactive in the hierarchy
        // although each is active itself. They are not updated, found or printed.
        var prefabs = Make("Prefabs", null, false).transform;
        var spawner = Add<ComplexSpawner>("ComplexSpawner");
        // Fuel uses distance 8, 4 between items, 6 between sets and sets lasting 2. Coins use 12,
        // 1.5, 3 and 2.
        var fuel = Spawner(spawner, "Fuel", 8, 4, 6, 2);
        fuel.Items = new[] { Make("FuelCan", prefabs) };
        var coins = Spawner(spawner, "Coin", 12, 1.5f, 3, 2);
        coins.Items = new[] { Make("Coin1", prefabs), Make("Coin5", prefabs), Make("Coin10", prefabs) };
        spawner.FuelSpawner = fuel.gameObject;
        spawner.CoinSpawner = coins.gameObject;
        Add<ScreenMaker>("ScreenMaker");
    }

    /// <summary>
    /// Makes a box two units tall whose top edge lies at top. For example, Ground1 (11, 22, 1) gets
    /// size (11, 2) and centre (16.5, 0), so it spans x 11 to 22 and y -1 to 1.
    /// </summary>
    static void Ground(string name, float left, float right, float top)
    {
        var ground = Add<BoxCollider2D>(name);
        ground.size = new Vector2(right - left, 2);
        ground.transform.position = new Vector3((left + right) / 2, top - 1, 0);
    }

    static ItemSpawner Spawner(ComplexSpawner parent, string itemName, int distance, float betweenItems, float betweenSets, float setLength)
    {
        var spawner = Add<ItemSpawner>(itemName + "Spawner", parent.transform);
        spawner.itemName = itemName;
        spawner.distance = distance;
        spawner.betweenItems = betweenItems;
        spawner.betweenEachItemSet = betweenSets;
        spawner.itemsDurationOnEachSet = setLength;
        spawner.mover = Make(itemName + "Mover", spawner.transform);
        // The mover is placed at world (0, 5), above every ground top; the spawner itself is at
        // the origin.
        spawner.mover.transform.position = new Vector3(0, 5, 0);
        return spawner;
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        // The new object sits at the world origin, and the parent setter keeps world position, so
        // the object stays at the origin under any parent.
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// The object made here is always active. Components come from new T(), so no script code runs
    /// yet; Start waits for the next frame.
    /// </summary>
    static T Add<T>(string name, Transform parent = null) where T : Component, new() => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>Sends one typed line to the scene, as a button or key would.</summary>
    public static void Click(string line)
    {
        // RemoveEmptyEntries makes blank and all-space lines count as no click, so they only let
        // time pass.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // A one-word line that names a KeyCode counts as pressed only for the next frame, because
        // Engine.Frame clears keysDown at its end.
        if (words.Length == 1 && Enum.TryParse(words[0], out KeyCode key))
        {
            Input.keysDown.Add(key);
            return;
        }
        // The object is looked up among all objects by name, active or not, so hidden menus can
        // still be clicked; the first object with that name wins.
        var target = Engine.objects.FirstOrDefault(o => o.name == words[0]);
        foreach (var component in target?.GetComponents<Component>() ?? new Component[0])
        {
            // The method must be public (inherited ones count) and take as many parameters as
            // there are words after its name. For example, "SoundController SetMusicVolume 0.5"
            // has three words, so a one-parameter method is sought.
            var method = component.GetType().GetMethods().FirstOrDefault(m => m.Name == words.ElementAtOrDefault(1) && m.GetParameters().Length == words.Length - 2);
            if (method == null) continue;
            // The invariant culture makes "0.5" read as a float in any locale. The conversion runs
            // only when ToArray enumerates it.
            var arguments = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 2], p.ParameterType, CultureInfo.InvariantCulture));
            try
            {
                method.Invoke(component, arguments.ToArray());
            }
            catch (TargetInvocationException e)
            {
                // As the engine does, the error is logged and the game goes on.
                Console.WriteLine("error: " + e.InnerException);
            }
            // The line is done after the first matching component, whether or not the call threw.
            return;
        }
        Console.WriteLine("unknown object or method: " + line);
    }

    // Prints the objects that appeared (+), went (-) or changed (~) since the last screen.
    static Dictionary<GameObject, string> Show(Dictionary<GameObject, string> before)
    {
        // Only objects active in their hierarchy are described, so hiding or destroying an object
        // prints it with "-".
        var now = Engine.objects.Where(o => o.activeInHierarchy).ToDictionary(o => o, Describe);
        foreach (var gone in before.Keys.Where(o => !now.ContainsKey(o)))
            Console.WriteLine("- " + gone.name);
        // A key missing from before prints "+", and a changed description prints "~". For example,
        // coins going from 7 to 50 print ~ LevelsCoins "50".
        foreach (var shown in now.Where(p => !before.TryGetValue(p.Key, out var was) || was != p.Value))
            Console.WriteLine((before.ContainsKey(shown.Key) ? "~ " : "+ ") + shown.Key.name + shown.Value);
        return now;
    }

    /// <summary>
    /// Gives the text in quotes, the sprite name in brackets, and the position when x or y is off
    /// zero, to two decimals. For example, the car gives " at (2, 1)".
    /// </summary>
    static string Describe(GameObject o)
    {
        var text = o.GetComponent<Text>();
        var sprite = o.GetComponent<Image>()?.sprite;
        var at = o.transform.position;
        return (text != null ? " \"" + text.text + "\"" : "") + (sprite != null ? " [" + sprite.name + "]" : "")
            + (at.x != 0 || at.y != 0 ? $" at ({at.x:0.##}, {at.y:0.##})" : "");
    }
}
