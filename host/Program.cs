// The start: builds the scene as the game's scene file would, then runs frames and turns typed
// lines into input. See ../shared/DESIGN.md ("The start") for the commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Reads the command-line options, builds the scene and runs one frame, then reads commands line by
/// line until input ends, a "quit" line arrives or the game requests quit. Each command sets input
/// state, runs one or more frames through Engine.Step and clears any one-frame flags afterwards.
/// </summary>
static class Program
{
    /// <summary>
    /// Returns 2 when no data directory is given and 0 otherwise. Option names it does not know are
    /// skipped, and a bad platform or language name makes Enum.Parse throw before the scene is
    /// built.
    /// </summary>
    static int Main(string[] args)
    {
        string data = null;
        // Arguments are read as name and value pairs, and a name with no value after it is
        // ignored. For example, in "--data x --platform" the loop stops at i = 2 because 3 < 3 is
        // false.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--data") data = args[i + 1];
            else if (args[i] == "--platform") Application.platform = Enum.Parse<RuntimePlatform>(args[i + 1]);
            else if (args[i] == "--language") Application.systemLanguage = Enum.Parse<SystemLanguage>(args[i + 1]);
        }
        if (data == null)
        {
            Console.Error.WriteLine("usage: host --data DIR [--platform WindowsPlayer|Android|IPhonePlayer] [--language English|Russian]");
            return 2;
        }
        Directory.CreateDirectory(data);
        // The path is made absolute and ends with exactly one separator. TrimEnd first removes any
        // separators the user typed, so "save/" and "save" give the same result.
        Application.persistentDataPath = Path.GetFullPath(data).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;

        // The scene must exist before the first frame, and that frame runs before any input is
        // read.
        Scene.Build();
        Engine.Step();
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Commands are words separated by spaces, and blank lines are skipped.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            try
            {
                Run(w);
            }
            catch (Exception e)
            {
                // Any failure in a command, including a missing argument or a bad number, is
                // printed and the loop goes on. One more frame is then run, so even a failed line
                // advances the game.
                Console.WriteLine("error: " + e.Message);
                Engine.Step();
            }
        }
        return 0;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any system locale. A malformed
    /// number throws, and Main reports it.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// down, up and moved are one-frame flags that are cleared after the single Step. pointerHeld
    /// stays set from a down until an up, so drag calls between them are seen as a held pointer.
    /// </summary>
    static void Pointer(float x, float y, bool down, bool up, bool moved)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.pointerDown = down;
        Input.pointerUp = up;
        Input.pointerMoved = moved;
        if (down) Input.pointerHeld = true;
        if (up) Input.pointerHeld = false;
        Engine.Step();
        Input.pointerDown = Input.pointerUp = Input.pointerMoved = false;
    }

    static GameObject[] Active()
    {
        // Builds a fresh snapshot on each call, in Engine.scene order. Objects activated by a
        // later Step are not included.
        return Engine.scene.Where(go => go.activeInHierarchy).ToArray();
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "click":
                // n is a 1-based index among matching objects, so "click okButton 2" picks the
                // second one. Skip with a zero or negative count skips nothing, so n = 0 also
                // picks the first.
                int n = w.Length > 2 ? int.Parse(w[2]) : 1;
                GameObject target = Active().Where(go => go.name == w[1] && go.GetComponent<IPointerClickHandler>() != null).Skip(n - 1).FirstOrDefault();
                if (target == null) throw new Exception("nothing to click named " + w[1]);
                PointerEventData click = new PointerEventData(EventSystem.current) { clickCount = 1, position = Input.mousePosition };
                // GetComponentsInChildren is filtered back down to the target itself, so handlers
                // on its children are not called. Disabled Behaviours are skipped, and handlers
                // that are not Behaviours are always called.
                foreach (IPointerClickHandler handler in target.GetComponentsInChildren<IPointerClickHandler>().Where(h => ((Component)h).gameObject == target))
                    if (!(handler is Behaviour b) || b.enabled) handler.OnPointerClick(click);
                Engine.Step();
                break;
            case "down": Pointer(F(w[1]), F(w[2]), true, false, false); break;
            case "drag": Pointer(F(w[1]), F(w[2]), false, false, true); break;
            case "up": Pointer(F(w[1]), F(w[2]), false, true, false); break;
            case "tap":
                Pointer(F(w[1]), F(w[2]), true, false, false);
                Pointer(F(w[1]), F(w[2]), false, true, false);
                break;
            case "key":
                // A key press takes two frames: one with keyDown set, then one with keyUp set.
                // Each flag is cleared after its own frame.
                KeyCode key = Enum.Parse<KeyCode>(w[1]);
                Input.keyDown = key;
                Engine.Step();
                Input.keyDown = KeyCode.None;
                Input.keyUp = key;
                Engine.Step();
                Input.keyUp = KeyCode.None;
                break;
            case "tilt":
                // The acceleration stays in effect until the next tilt, and its z component is
                // always 0.
                Input.acceleration = new Vector3(F(w[1]), F(w[2]), 0);
                Engine.Step();
                break;
            case "type":
                InputField field = Active().Where(go => go.name == w[1]).Select(go => go.GetComponent<InputField>()).FirstOrDefault(f => f != null);
                if (field == null) throw new Exception("no input field named " + w[1]);
                // The text is the remaining words joined with single spaces, so runs of spaces
                // collapse to one. With no words after the field name, the field is set to an
                // empty string.
                field.text = string.Join(" ", w.Skip(2));
                Engine.Step();
                break;
            case "color":
                // Takes the first active ColorPicker in scene order, whatever its object is named.
                ColorPicker picker = Active().Select(go => go.GetComponent<ColorPicker>()).FirstOrDefault(p => p != null);
                Color color;
                if (picker == null || !HexColorField.HexToColor(w[1], out color)) throw new Exception("no colour picker open, or a bad colour");
                picker.CurrentColor = color;
                Engine.Step();
                break;
            case "move":
                // A tag match anywhere among active objects takes precedence over a name match.
                GameObject moved = Active().FirstOrDefault(go => go.tag == w[1]) ?? Active().FirstOrDefault(go => go.name == w[1]);
                if (moved == null) throw new Exception("nothing to move named " + w[1]);
                moved.transform.position = new Vector3(F(w[2]), F(w[3]), 0);
                Rigidbody2D body = moved.GetComponent<Rigidbody2D>();
                // A body's velocity is set only when both vx and vy are given (six words).
                // Otherwise it is zeroed, so a moved body does not keep its old speed.
                if (body != null) body.velocity = w.Length > 5 ? new Vector2(F(w[4]), F(w[5])) : Vector2.zero;
                Engine.Step();
                break;
            case "wait":
                // Converts seconds to whole frames. If deltaTime were 0.02, "wait 1" would run 50
                // frames and "wait 0" would still run 1. The loop also stops early once the game
                // requests quit.
                int frames = Math.Max(1, (int)Math.Round(F(w[1]) / Time.deltaTime));
                for (int i = 0; i < frames && !Application.quitRequested; i++) Engine.Step();
                break;
            case "show":
                // A frame runs first, so the listing reflects changes that are waiting for the
                // next Step.
                Engine.Step();
                Show();
                break;
            default:
                throw new Exception("unknown command " + w[0]);
        }
    }

    /// <summary>
    /// Prints a "[screen]" block with two passes over the active objects. The first lists each
    /// enabled, non-empty Text by its object's name. The second lists each tagged object's tag, x,
    /// y, z rotation in degrees and x scale, plus a colour when a child sprite is not white.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("[screen]");
        foreach (GameObject go in Active())
        {
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text != "")
                Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", "\\n").Replace("\t", " "));
        }
        foreach (GameObject go in Active())
        {
            if (go.tag == "Untagged") continue;
            Vector3 p = go.transform.position;
            // For example, a "box" at (1.234, -0.5) rotated 90 degrees at scale 1 prints "  box
            // 1.23 -0.50 90 1.00".
            string line = string.Format(CultureInfo.InvariantCulture, "  {0} {1:F2} {2:F2} {3:F0} {4:F2}", go.tag, p.x, p.y, go.transform.rotation.eulerAngles.z, go.transform.lossyScale.x);
            // The search includes the object's own renderer. The first active renderer whose
            // colour is not pure white supplies the colour suffix, and an object whose sprites are
            // all white gets none.
            SpriteRenderer sprite = go.GetComponentsInChildren<SpriteRenderer>().FirstOrDefault(r => r.gameObject.activeInHierarchy && r.color != Color.white);
            if (sprite != null) line += " #" + HexColorField.ColorToHexWithAlpha(sprite.color);
            Console.WriteLine(line);
        }
        Console.WriteLine("[end]");
    }
}
