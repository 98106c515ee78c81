// The example host: plays Unity's part for the game's scripts. It builds each scene in code
// (Scenes), runs the player loop at 50 frames a second, reads typed input a line at a time and
// prints what a player would see and hear.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Counts of the AudioSource.played and Debug.logged entries already printed; each Report
    /// prints from these up to the current counts and advances them.
    /// </summary>
    static int logsShown, soundsShown;
    /// <summary>
    /// lastLog is the previous logged entry, printed or not, and scene is the scene name last
    /// announced; setting scene to null makes the next Report announce whatever is loaded.
    /// </summary>
    static string lastLog, scene;

    public static void Main(string[] args)
    {
        Engine.Reset(Path.Combine(Directory.GetCurrentDirectory(), "game.prefs"));
        // Clearing scene before each build makes Report print a banner on every load, so a reload
        // of the same scene is announced too.
        Engine.sceneBuilder = name => { scene = null; Scenes.Build(name); };
        Engine.LoadScene(args.Length > 0 ? args[0] : "Intro");
        Report();
        string line;
        // Ends when the game sets Quit or input runs out and ReadLine returns null; either way
        // prefs are saved below.
        while (!Engine.Quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line, or one of spaces only, advances exactly one frame.
            if (words.Length == 0) { Frame(); continue; }
            // A mistyped command (a missing or unreadable argument) gets a line, and the run goes on.
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // Seconds become frames by rounding seconds over FrameTime: at 50 frames a
                        // second, wait 1.5 gives 1.5 / 0.02 = 75 frames, and wait 0.005 rounds to
                        // none. A quit stops the count early.
                        for (int i = (int)Math.Round(float.Parse(words[1]) / Engine.FrameTime); i > 0 && !Engine.Quit; i--) Frame();
                        break;
                    case "show": Show(); break;
                    case "hold": Input.Hold(words[1]); Frame(); break;
                    case "release": Input.Release(words[1]); Frame(); break;
                    // The optional second word is the handler's argument; FirstOrDefault gives
                    // null when it is missing.
                    case "click": Click(words[1], words.Skip(2).FirstOrDefault()); Frame(); break;
                    // All words after the name are rejoined with single spaces, so an input field
                    // can take text with spaces.
                    case "set": Set(words[1], string.Join(" ", words.Skip(2))); Frame(); break;
                    default:
                        // Any other line is keys pressed together in one frame; a word with one
                        // equals sign, such as Horizontal=-1, sets that axis instead, and a bad
                        // number throws into the catch below.
                        foreach (string word in words)
                        {
                            string[] axis = word.Split('=');
                            if (axis.Length == 2) Input.SetAxis(axis[0], float.Parse(axis[1]));
                            else Input.Press(word);
                        }
                        Frame();
                        break;
                }
            }
            catch (Exception) { Console.WriteLine("Not understood: " + line); }
        }
        PlayerPrefs.Save();
        Console.WriteLine(Engine.Quit ? "The game quit." : "End of input.");
    }

    static void Frame()
    {
        Engine.Step();
        Report();
    }

    /// <summary>Prints scene loads (a reload too), sounds and log lines since the last frame; a
    /// line repeated frame after frame is shown once.</summary>
    static void Report()
    {
        if (Application.loadedLevelName != scene) Console.WriteLine("== Scene " + (scene = Application.loadedLevelName) + " ==");
        for (; soundsShown < AudioSource.played.Count; soundsShown++) Console.WriteLine("sound: " + AudioSource.played[soundsShown]);
        for (; logsShown < Debug.logged.Count; logsShown++)
        {
            // Each entry is compared with the one before it, so a run like A A B A prints A, B, A.
            if (Debug.logged[logsShown] != lastLog) Console.WriteLine("log: " + Debug.logged[logsShown]);
            lastLog = Debug.logged[logsShown];
        }
    }

    /// <summary>A button press: calls the named public handler on the scene's scripts, as a
    /// Unity button's click does.</summary>
    static void Click(string handler, string argument)
    {
        foreach (MonoBehaviour script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            // The first script found with a public method of that name takes the click; only its
            // first parameter is filled, and a method with none is invoked with null arguments.
            MethodInfo method = script.GetType().GetMethod(handler);
            if (method == null) continue;
            Type type = method.GetParameters().FirstOrDefault()?.ParameterType;
            object[] values;
            // A missing word for a value-type parameter, or text that does not convert, throws
            // here and prints what the handler needs instead of calling it.
            try { values = type == null ? null : new[] { Convert.ChangeType(argument, type) }; }
            catch (SystemException)
            {
                Console.WriteLine(handler + " needs " + (type == typeof(int) ? "a number" : type == typeof(bool) ? "true or false" : "a " + type.Name));
                return;
            }
            method.Invoke(script, values);
            return;
        }
        Console.WriteLine("No button for " + handler);
    }

    /// <summary>Sets the named slider's value or input field's text, as dragging or typing does.</summary>
    static void Set(string name, string value)
    {
        // When both exist under the name the input field wins; the slider only takes text that
        // float.TryParse reads.
        Slider slider = UnityEngine.Object.FindObjectsOfType<Slider>().FirstOrDefault(s => s.name == name);
        InputField field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.name == name);
        if (field) field.text = value;
        else if (!slider) Console.WriteLine("No slider or input field named " + name);
        else if (float.TryParse(value, out float number)) slider.value = number;
        else Console.WriteLine(name + " needs a number");
    }

    static void Show()
    {
        Console.WriteLine("-- screen at " + Time.time.ToString("F2") + " s --");
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
            Console.WriteLine(text.name + ": " + text.text.Replace("\n", " "));
        foreach (Slider slider in UnityEngine.Object.FindObjectsOfType<Slider>())
            Console.WriteLine(slider.name + " [" + slider.value + "]");
        foreach (InputField field in UnityEngine.Object.FindObjectsOfType<InputField>())
            Console.WriteLine(field.name + ": " + field.text);
        foreach (Toggle toggle in UnityEngine.Object.FindObjectsOfType<Toggle>())
            Console.WriteLine(toggle.name + (toggle.isOn ? " [x]" : " [ ]"));
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.enabled))
            Console.WriteLine(image.name + (image.fillAmount < 1f ? " " + (int)(image.fillAmount * 100) + "%" : ""));
        foreach (Car_Controller car in UnityEngine.Object.FindObjectsOfType<Car_Controller>())
        {
            // Only the Player-tagged car reports damage, read from the HUD slider named Damage;
            // opponents, or a missing slider, leave it out.
            Slider damage = car.tag == "Player" ? GameObject.Find("Damage")?.GetComponent<Slider>() : null;
            Console.WriteLine("car " + car.name + " at " + car.transform.position + ", " + car.currentSpeed + " mph, gear " + car.currentGear +
                ", nitro " + car.nitroCapacity.ToString("F2") + (damage ? ", damage " + damage.value : "") +
                ", lap " + car.GetComponent<Statistics>().lap + ", rank " + car.GetComponent<Statistics>().rank);
        }
        GameObject ghost = GameObject.Find("Ghost");
        if (ghost) Console.WriteLine("ghost at " + ghost.transform.position);
        Console.WriteLine("currency: £ " + PlayerData.currency.ToString("N0"));
    }
}
