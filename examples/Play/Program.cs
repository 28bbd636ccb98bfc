// The host: loads a scene through the project's start and plays it from commands on standard input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    const string PrefsFile = "playerprefs.json";

    public static void Main(string[] args)
    {
        GameStart.Register();
        EngineLoop.UsePrefsFile(PrefsFile);
        EngineLoop.LoadScene(args.Length > 0 ? args[0] : "SampleScene");
        EngineLoop.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            if (words[0] == "quit") break;
            var camera = Object.FindObjectOfType<Camera>();
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            // The command loaded a scene (the old scene's camera is gone): as on the engine, the new
            // scene runs its first frame before the player's next input.
            if (!(camera is null) && camera == null) EngineLoop.Frame();
        }
        PlayerPrefs.Save();
    }

    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            case "tap":
                Tap(words);
                EngineLoop.Frame();
                break;
            case "touch":
                var phase = words[1] == "down" ? TouchPhase.Began : words[1] == "move" ? TouchPhase.Moved : TouchPhase.Ended;
                var last = Input.touchCount > 0 ? Input.touches[0].position : Vector2.zero;
                var pos = phase == TouchPhase.Ended ? last : new Vector2(Number(words[2]), Number(words[3]));
                EngineLoop.Touch(phase, pos);
                EngineLoop.Frame();
                break;
            case "wait":
                EngineLoop.Run(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            default:
                Console.WriteLine("commands: tap TYPE.METHOD [N] [ARG...], touch down X Y, touch move X Y, touch up, wait SECONDS, show, quit");
                break;
        }
    }

    /// <summary>
    /// A press of a UI button: the public method on the N-th live object of that type, the type found
    /// by its name in the game's assembly, whatever its namespace.
    /// </summary>
    static void Tap(string[] words)
    {
        var parts = words[1].Split('.');
        var type = typeof(GameStart).Assembly.GetTypes().FirstOrDefault(t => t.Name == parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
        int index = words.Length > 2 ? int.Parse(words[2]) : 0;
        var targets = Object.FindObjectsOfType(type);
        if (index >= targets.Length) throw new ArgumentException("no live " + parts[0] + " number " + index);
        var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public)
            .First(m => m.Name == parts[1] && m.GetParameters().Length == Math.Max(0, words.Length - 3));
        var args = method.GetParameters()
            .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, words[3 + i])
                                                     : Convert.ChangeType(words[3 + i], p.ParameterType, CultureInfo.InvariantCulture))
            .ToArray();
        var result = method.Invoke(targets[index], args);
        if (result != null) Console.WriteLine("= " + result);
    }

    /// <summary>
    /// What the screen would show: open screens with their texts, bars, sprites, holders, buttons and
    /// marks, the avatar and its skins, the creatures, the houses, the coins lying about and the music.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", coins " + PlayerPrefs.GetInt("coins-amount"));
        foreach (UiScreen screen in Object.FindObjectsOfType(typeof(UiScreen)))
        {
            var content = (Transform)typeof(UiScreen).GetField("contentTr", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            if (!content.gameObject.activeInHierarchy) continue;
            var shown = content.GetComponentsInChildren<Transform>().Where(t => t != content).Select(Shown).Where(s => s != null);
            Console.WriteLine("screen " + screen.GetType().Name + ": " + string.Join(", ", shown));
        }
        var loading = Object.FindObjectOfType<EnterHouseLoading>();
        if (loading != null && loading.transform.GetChild(0).gameObject.activeSelf)
            Console.WriteLine("enter bar " + loading.GetComponentInChildren<Image>().fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
        foreach (Creature creature in Object.FindObjectsOfType(typeof(Creature)))
        {
            var gun = creature.GetComponentInChildren<Gun>();
            Console.WriteLine((creature is PlayerAvatar ? "avatar " : "creature " + creature.GetType().Name + " ")
                + "at " + creature.transform.position + " health " + creature.health.getHealth()
                + (creature.IsAlive ? "" : " (dead)") + (creature.GetComponentInChildren<SpriteRenderer>().enabled ? "" : " (hidden)")
                + (gun != null ? " gun " + gun.GetType().Name : "")
                + string.Concat(creature.GetComponentsInChildren<Skin>().Select(s => " skin " + s.GetComponent<SpriteRenderer>().sprite.name)));
        }
        foreach (House house in Object.FindObjectsOfType(typeof(House)))
            Console.WriteLine("house " + house.GetType().Name + " at " + house.transform.position + (house.CanWalkIn ? " open" : "")
                + (house is NonWalkableHouse ? " sprite " + house.GetComponentInChildren<SpriteRenderer>().sprite.name : ""));
        foreach (Coin coin in Object.FindObjectsOfType(typeof(Coin)))
            Console.WriteLine("coin at " + coin.transform.position);
        var music = Object.FindObjectOfType<MusicMan>();
        if (music != null)
        {
            var source = (AudioSource)typeof(MusicMan).GetField("musicSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(music);
            Console.WriteLine("music " + source.clip?.name + " volume " + source.volume.ToString("0.00", CultureInfo.InvariantCulture) + (source.isPlaying ? " playing" : " stopped"));
        }
    }

    /// <summary>
    /// One thing of an open screen as the player sees it: a text, a bar's fill, an image's sprite, or
    /// an object with no behaviour of its own (a holder, button or mark) that is there.
    /// </summary>
    static string Shown(Transform t)
    {
        var text = t.GetComponent<TMP_Text>();
        if (text != null) return t.name + " \"" + text.text + "\"";
        var image = t.GetComponent<Image>();
        if (image != null && t.name.EndsWith("Bar")) return t.name + " " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        if (image != null && image.sprite != null) return t.name + " " + image.sprite.name;
        return t.GetComponent<Behaviour>() == null ? t.name : null;
    }
}
