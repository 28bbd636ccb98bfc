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
            try { Run(words); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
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
    /// A press of a UI button: the public method on the N-th live object of that type.
    /// </summary>
    static void Tap(string[] words)
    {
        var parts = words[1].Split('.');
        var type = typeof(GameStart).Assembly.GetType(parts[0]) ?? throw new ArgumentException("no type " + parts[0]);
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
    /// What the screen would show: open screens with their texts and bars, the avatar, the creatures,
    /// the houses and the coins lying about.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", coins " + PlayerPrefs.GetInt("coins-amount"));
        foreach (UiScreen screen in Object.FindObjectsOfType(typeof(UiScreen)))
        {
            var content = (Transform)typeof(UiScreen).GetField("contentTr", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            if (!content.gameObject.activeInHierarchy) continue;
            var shown = content.GetComponentsInChildren<TMP_Text>().Select(t => t.name + " \"" + t.text + "\"")
                .Concat(content.GetComponentsInChildren<Image>().Where(i => i.name.EndsWith("Bar")).Select(i => i.name + " " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)))
                .Concat(content.GetComponentsInChildren<Transform>().Where(t => t.name.EndsWith("Holder") || t.name.EndsWith("Mark")).Select(t => t.name));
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
                + (gun != null ? " gun " + gun.GetType().Name : ""));
        }
        foreach (House house in Object.FindObjectsOfType(typeof(House)))
            Console.WriteLine("house " + house.GetType().Name + " at " + house.transform.position + (house.CanWalkIn ? " open" : ""));
        foreach (Coin coin in Object.FindObjectsOfType(typeof(Coin)))
            Console.WriteLine("coin at " + coin.transform.position);
    }
}
