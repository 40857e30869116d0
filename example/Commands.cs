using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands, one a line:
///   press OBJECT METHOD [ARG]   calls public METHOD on a component of the active object named
///                               OBJECT (or the active component of that type), as a Button would;
///                               ARG is an int, a string, or the name of an object
///   tap OBJECT                  a finger on the Button of the object named OBJECT: runs its onClick
///                               and a frame if it can be pressed, else says it can't
///   touch FINGER PHASE X Y      a finger at a screen point (began, moved, stationary, ended)
///   key NAME                    a key pressed and released in a frame of its own (e.g. Escape)
///   wait SECONDS                runs the frames
///   show OBJECT                 whether it is active, and each Text and Image under it and each
///                               Button that can't be pressed
///   quit
/// </summary>
public static class Commands
{
    /// <summary>Runs one command; false once the program should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        try
        {
            switch (words[0])
            {
                case "press": Press(words[1], words[2], string.Join(" ", words.Skip(3)), output); break;
                case "tap": Tap(words[1], output); break;
                case "touch":
                    var phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), words[2], true);
                    Host.Touch(int.Parse(words[1]), phase, new Vector2(Number(words[3]), Number(words[4])));
                    break;
                case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Host.Frame(); break;
                case "wait": Host.Run(Number(words[1])); break;
                case "show": Show(words[1], output); break;
                case "quit": return false;
                default: output.WriteLine("unknown command: " + words[0]); break;
            }
        }
        catch (IndexOutOfRangeException) { output.WriteLine("missing arguments: " + line); }
        return !Host.quitRequested;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Press(string target, string method, string arg, TextWriter output)
    {
        GameObject go = GameObject.Find(target);
        var candidates = go != null
            ? go.GetComponents<MonoBehaviour>()
            : UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == target).ToArray();
        foreach (MonoBehaviour c in candidates)
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == "" ? 0 : 1));
            if (m == null) continue;
            object[] args = m.GetParameters().Select(p => Argument(p.ParameterType, arg)).ToArray();
            // As in Unity, a handler's exception is logged and the player carries on.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return;
        }
        output.WriteLine("nothing active named " + target + " has " + method + (arg == "" ? "()" : "(" + arg + ")"));
    }

    static void Tap(string name, TextWriter output)
    {
        Button button = (GameObject.Find(name) ?? Host.Find(name))?.GetComponent<Button>();
        if (button == null) output.WriteLine("no button named " + name);
        else if (!button.gameObject.activeInHierarchy || !Pressable(button)) output.WriteLine(name + " can't be pressed");
        else
        {
            try { button.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            Host.Frame();
        }
    }

    /// <summary>Whether a finger reaches the button: enabled, interactable, and its picture takes touches.</summary>
    static bool Pressable(Button b) => b.enabled && b.interactable && b.GetComponent<Graphic>()?.raycastTarget != false;

    static object Argument(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type == typeof(int)) return int.Parse(arg);
        if (type == typeof(float)) return Number(arg);
        if (type == typeof(bool)) return bool.Parse(arg);
        if (type == typeof(PointerEventData) || type == typeof(BaseEventData)) return new PointerEventData(EventSystem.current);
        if (type.IsEnum) return Enum.Parse(type, arg, true);
        GameObject go = GameObject.Find(arg) ?? Host.Find(arg);
        return type == typeof(GameObject) ? go : go?.GetComponent(type);
    }

    static void Show(string name, TextWriter output)
    {
        GameObject go = GameObject.Find(name) ?? Host.Find(name);
        if (go == null) { output.WriteLine(name + ": not found"); return; }
        output.WriteLine(name + ": " + (go.activeInHierarchy ? "active" : "inactive"));
        foreach (Component c in go.GetComponentsInChildren<Component>(true))
        {
            string state = c.gameObject.activeInHierarchy ? "" : " (inactive)";
            if (c is Text t) output.WriteLine("  " + Path(c.transform, go.transform) + " \"" + t.text + "\"" + state);
            else if (c is Image i) output.WriteLine("  " + Path(c.transform, go.transform) + " fill " + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + state);
            else if (c is Button b && !Pressable(b)) output.WriteLine("  " + Path(c.transform, go.transform) + " can't be pressed" + state);
        }
    }

    static string Path(Transform t, Transform top) => t == top ? t.name : Path(t.parent, top) + "/" + t.name;
}
