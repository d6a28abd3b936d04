/*
 * Runs the game from the console: Launch starts the engine with Scene.Build and one frame, then
 * each typed line goes through Command and Screen prints the state. Command ends every known
 * command with one more frame, so taps and keys, which the engine stamps for the next frame, are
 * seen in that frame. Click and touch message live scripts at once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part, as Unity would do it: loads level 0 from Scene, steps frames of 1/60 s and turns
/// typed commands into input, printing the screen as text after each.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Launch();
        Console.WriteLine(Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
            Console.WriteLine(Screen());
        }
        if (!Engine.quit)
            Application.Quit();
    }

    public static void Launch()
    {
        Engine.Start(Scene.Build);
        Engine.Frame();
    }

    /// <summary>tap [Y] | key NAME | click HANDLER [ARG] | touch TAG | wait SECONDS</summary>
    public static void Command(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "tap":
                // Taps always land at x 540: "tap 1200" gives (540, 1200, 0), and a bare "tap"
                // uses y 300.
                Engine.Tap(new Vector3(540, words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : 300, 0));
                break;
            case "key":
                Engine.Key(words[1]);
                break;
            case "click":
                Click(words[1], words.ElementAtOrDefault(2));
                break;
            case "touch":
                Touch(words[1]);
                break;
            case "wait":
                // The loop runs round(seconds × 60) − 1 frames and the frame after the switch adds
                // the last one: "wait 0.5" gives 29 + 1 = 30 frames of 1/60 s. It stops early if
                // the game quits.
                for (int i = 0; i < Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) * 60) - 1 && !Engine.quit; i++)
                    Engine.Frame();
                break;
            default:
                Console.WriteLine("commands: tap [Y], key NAME, click HANDLER [ARG], touch TAG, wait SECONDS");
                return;
        }
        Engine.Frame();
    }

    /// <summary>A UI button: the message goes to the object that holds that public handler.</summary>
    static void Click(string handler, string arg)
    {
        // The receiver is the first active script, in the engine's object order, whose type has a
        // public method of that name.
        var target = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<Component>()
            .Select(b => (behaviour: b, method: b.GetType().GetMethod(handler))).FirstOrDefault(t => t.method != null);
        if (target.method == null)
        {
            Console.WriteLine("no button for " + handler);
            return;
        }
        var parameter = target.method.GetParameters().FirstOrDefault()?.ParameterType;
        // A GameObject argument is looked up among CamControl's pet prefabs, because prefabs are
        // kept out of the live objects that FindObjectsOfType searches. Any other type is a live
        // object of that name, and no match gives null.
        object value = parameter == typeof(GameObject)
            ? Camera.main.GetComponent<CamControl>().petPrefabs.FirstOrDefault(p => p.name == arg)
            : parameter == null ? null : Object.FindObjectsOfType(parameter).FirstOrDefault(o => o.name == arg);
        target.behaviour.gameObject.SendMessage(handler, value);
    }

    /// <summary>The pet touches the nearest live object with that tag.</summary>
    static void Touch(string tag)
    {
        var pet = (CharacterControl)Object.FindObjectOfType(typeof(CharacterControl));
        var other = pet == null ? null : GameObject.FindGameObjectsWithTag(tag).OrderBy(o => Vector3.Distance(o.transform.position, pet.transform.position)).FirstOrDefault();
        if (other == null)
        {
            Console.WriteLine("no pet, or nothing tagged " + tag);
            return;
        }
        // Both objects get a trigger message with the other's Collider2D, then the pet also gets a
        // collision naming the other. The engine's bodies detect no contacts, so contacts happen
        // only through these calls.
        other.SendMessage("OnTriggerEnter2D", pet.GetComponent<Collider2D>());
        pet.gameObject.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
        pet.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = other });
    }

    /// <summary>The visible UI texts, the sound icon, the clip each UI animation last played, and the pet slots.</summary>
    public static string Screen()
    {
        var cam = Camera.main.GetComponent<CamControl>();
        var screen = new StringBuilder("| ");
        foreach (Text text in Object.FindObjectsOfType(typeof(Text)))
            if (text.enabled)
                screen.Append(text.name + ": " + text.text + " | ");
        screen.Append("\n| sound: " + cam.soundIcon.sprite.name + " | ");
        foreach (Animation animation in Object.FindObjectsOfType(typeof(Animation)))
            if (animation.transform is RectTransform)
                screen.Append(animation.name + ": " + (animation.lastPlayed ?? "-") + " | ");
        screen.Append("\n| pets: ");
        foreach (var slot in cam.allContentButtons)
            screen.Append(slot.name + " " + slot.transform.GetChild(0).GetComponent<Image>().sprite.name + " "
                + (slot.color == Scene.Selected ? "selected" : slot.color == Scene.Unlocked ? "unlocked" : "locked") + " | ");
        return screen.ToString();
    }
}
