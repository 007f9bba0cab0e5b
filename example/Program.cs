// The host's part, as Unity plays it: builds the scenes in code, delivers the lifecycle, plays the
// frames and takes typed button clicks, one command a line, printing the screen after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        BuildMenu();
        Print();
        // Print sits in the loop's iterator, so the screen is printed again after every command,
        // and the loop ends when input runs out (ReadLine gives null).
        for (string line; (line = Console.ReadLine()) != null; Print()) Run(line);
    }

    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        // Sets activeSelf directly rather than through SetActive, so no lifecycle method runs
        // while the scene is being built; Engine.Load delivers them later.
        var o = new GameObject(name) { activeSelf = active };
        if (parent != null)
        {
            o.transform.parent = parent.transform;
            // Both links are needed. Engine walks children for Objects and Enable, while
            // activeInHierarchy walks up through parent.
            parent.transform.children.Add(o.transform);
        }
        return o;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Obj(name, parent, active).AddComponent<T>();

    /// <summary>The main-menu scene, wired as Menus_Script_Handler and Garage expect, then started.</summary>
    public static Menus_Script_Handler BuildMenu()
    {
        var root = Obj("Menus");
        var m = root.AddComponent<Menus_Script_Handler>();
        m.buttonClick = root.AddComponent<AudioSource>();
        m.main_menu_screen = Obj("MainMenu", root);
        m.PlayButton = Add<Button>("PlayButton", m.main_menu_screen).gameObject;
        m.RemoveAdsButton = Add<Button>("RemoveAdsButton", m.main_menu_screen).gameObject;
        m.loadingScreenObject = Obj("LoadingScreen", root);
        // Screens built inactive are skipped by Engine.Load, so their behaviours get Awake and
        // OnEnable only when something calls SetActive(true) on them.
        m.carSelection_screen = Obj("CarSelection", root, false);
        m.level_selection = Obj("LevelSelection", root, false);
        m.unlockAllButton = Add<Button>("UnlockAllButton", m.level_selection).gameObject;
        m.level = Enumerable.Range(1, 20).Select(i =>
        {
            var button = Add<Button>("Level" + i, m.level_selection);
            // Every level button starts off, with its Lock as child 0. The tests read GetChild(0)
            // as that lock.
            button.interactable = false;
            Obj("Lock", button.gameObject);
            return button.gameObject;
        }).ToArray();
        m.settingDialogue = Obj("SettingsDialog", root, false);
        m.aboutusDialogue = Obj("AboutDialog", root, false);

        m.garage = Obj("Garage", root, false);
        m.garage.AddComponent<Animator>();
        var g = m.garage.AddComponent<Garage>();
        g.MenuHandler = m;
        g.buttonClick = m.buttonClick;
        g.garageSound = m.garage.AddComponent<AudioSource>();
        // Only the first car and its properties start active, matching carNo 0.
        g.totalobjects = Enumerable.Range(1, 8).Select(i => Obj("Car" + i, m.garage, i == 1)).ToArray();
        g.properties = Enumerable.Range(1, 8).Select(i => Obj("Properties" + i, m.garage, i == 1)).ToArray();
        // Prices are indexed like totalobjects, so the second car (index 1) costs 500.
        g.coins = new[] { 0, 500, 1000, 1500, 2000, 3000, 4000, 5000 };
        g.left = Add<Button>("LeftArrow", m.carSelection_screen).gameObject;
        g.right = Add<Button>("RightArrow", m.carSelection_screen).gameObject;
        g.Lockeddialoge = Obj("LockedDialog", m.carSelection_screen);
        g.buyText = Add<Text>("BuyText", g.Lockeddialoge);
        g.selectButton = Add<Button>("SelectButton", m.carSelection_screen).gameObject;
        g.coinsText = Add<Text>("CoinText", m.carSelection_screen);

        // Set before Load so that an Application.LoadLevel call made during the menu's own Start
        // can already reach LoadLevel.
        Engine.levelLoader = LoadLevel;
        Engine.Load(root);
        return m;
    }

    /// <summary>Builds and starts "Level1", whose sky WeatherSystem sets, and prints that sky.</summary>
    static void LoadLevel(string level)
    {
        // Any other name prints only the "LoadLevel" line from Application.LoadLevel, and the menu
        // scene stays loaded.
        if (level != "Level1") return;
        var camera = Add<Camera>("rcccam", null).gameObject;
        camera.AddComponent<Skybox>();
        var weather = Add<WeatherSystem>("WeatherSystem", null);
        weather.rcccam = camera;
        weather.SkyFbx = Obj("SkyFbx", null, false);
        weather.Rain = Obj("Rain", null, false);
        // One Weather per enum value, in the order GetValues returns them, with the red channel at
        // 0.2 times the value. For example, a type whose value is 3 gets sky colour RGBA(0.600,
        // 0.500, 1.000, 1.000).
        weather.weathers = Enum.GetValues<WeatherSystem.WeatherType>().Select(type => new WeatherSystem.Weather
        {
            weatherType = type,
            skybox = new Material { name = type + " sky" },
            skyGradient = new Color(0.2f * (int)type, 0.5f, 1),
            equatorGradient = new Color(0.2f * (int)type, 0.8f, 0.6f),
            groundGradient = new Color(0.2f * (int)type, 0.3f, 0.1f),
        }).ToArray();
        // Loading ends the menu scene, so only these five roots remain in Engine.Objects. The
        // camera and "Background" each carry a Skybox, which is why two skyboxes are listed below.
        Engine.Load(camera, Add<Skybox>("Background", null).gameObject, weather.gameObject, weather.SkyFbx, weather.Rain);

        // Printed after Load, so it shows what WeatherSystem set in its Awake and Start.
        Console.WriteLine($"far {camera.GetComponent<Camera>().far}, SkyFbx {(weather.SkyFbx.activeSelf ? "on" : "off")}");
        foreach (var skybox in UnityEngine.Object.FindObjectsOfType<Skybox>()) Console.WriteLine($"Skybox on {skybox.name}: {skybox.material?.name}");
        Console.WriteLine($"ambient sky {RenderSettings.ambientSkyColor}, equator {RenderSettings.ambientEquatorColor}, ground {RenderSettings.ambientGroundColor}");
    }

    /// <summary>One command: "wait S", "key NAME", or a click "NAME [N]" on the last active behaviour that has it.</summary>
    public static void Run(string command)
    {
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Engine.Play rounds the seconds to whole 0.1 s frames, so "wait 1.9" plays 19 frames.
        if (words[0] == "wait") Engine.Play(double.Parse(words[1], CultureInfo.InvariantCulture));
        else if (words[0] == "key") Engine.Press(Enum.Parse<KeyCode>(words[1]));
        else
        {
            // GetMethod finds public methods only. LastOrDefault picks the behaviour deepest in
            // the depth-first order, so the active Garage, which sits under the menu root, wins
            // over Menus_Script_Handler for a name both have. The remaining words are parsed as
            // int arguments.
            var target = Engine.Behaviours().LastOrDefault(b => b.GetType().GetMethod(words[0]) != null);
            if (target == null) Console.WriteLine("No button " + words[0]);
            else target.GetType().GetMethod(words[0]).Invoke(target, words.Skip(1).Select(n => (object)int.Parse(n)).ToArray());
        }
    }

    /// <summary>Each active object by name, indented under its parent, with its text, and [off] on a button that is not interactable.</summary>
    public static void Print()
    {
        foreach (var o in Engine.Objects())
        {
            int depth = 0;
            // Each ancestor adds two spaces of indent.
            for (var t = o.transform.parent; t != null; t = t.parent) depth++;
            var text = o.GetComponent<Text>();
            // A missing Button gives null, which is not false, so only an existing
            // non-interactable button is marked.
            Console.WriteLine(new string(' ', 2 * depth) + o.name + (text != null ? $" \"{text.text}\"" : "") + (o.GetComponent<Button>()?.interactable == false ? " [off]" : ""));
        }
    }
}
