// The player's input and the screen read-out: one command a line; input commands are delivered, then one frame runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    /// <summary>
    /// Printed at start-up and after any unknown command; it lists every form Run accepts.
    /// </summary>
    public const string Help = "commands: wait SECONDS | show | click NAME | touch X Y | joy X Y | joy off | key escape | "
        + "trigger A B | collide A B | send A METHOD [ARG] | quit";

    /// <summary>
    /// Kept across commands: a second joy X Y only sends new vectors, and joy off only acts on a
    /// move started here.
    /// </summary>
    static ETCJoystick moving; // the joystick that got onMoveStart and no onMoveEnd yet

    // Runs one command line; false when the program should end.
    public static bool Run(string line)
    {
        // Split on spaces and tabs with empty parts removed, so "  wait   2 " gives ["wait", "2"];
        // a null line counts as empty.
        var p = (line ?? "").Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        // A blank line does nothing and keeps the input loop going.
        if (p.Length == 0) return true;
        // Any exception from a lookup, a listener or the frame is reported with the line, and the
        // session goes on.
        try
        {
            // Only the command word is matched case-insensitively; names in the arguments are
            // looked up as typed.
            switch (p[0].ToLowerInvariant())
            {
                // This is the only branch that returns false.
                case "quit": Say("quit"); return false;
                case "wait":
                    float s;
                    // Missing, extra, unparsable or negative seconds give usage; usage messages
                    // still return true.
                    if (p.Length != 2 || !TryNum(p[1], out s) || s < 0) return Say("usage: wait SECONDS");
                    // Seconds become frames at 60 a second, rounded: wait 0.5 gives 30 frames,
                    // wait 0.01 gives 1 (0.6 rounds up), and wait 0.008 gives 0 (0.48 rounds
                    // down).
                    int n = (int)Math.Round(s * 60), done = 0;
                    // Frames run one at a time so that a quit requested by the game ends the wait
                    // early; the report gives the frames actually run.
                    while (done < n && !Application.quitRequested) { Engine.RunFrames(1); done++; }
                    return Say("waited " + done + " frames");
                case "show": Show(); return true;
                case "click":
                    if (p.Length != 2) return Say("usage: click NAME");
                    return Click(p[1], null);
                case "touch":
                    float x, y;
                    if (p.Length != 3 || !TryNum(p[1], out x) || !TryNum(p[2], out y)) return Say("usage: touch X Y");
                    // A touch is a click on ShootPad with a touch position set first, so its
                    // listener can read where the tap was.
                    return Click("ShootPad", new Vector2(x, y));
                case "joy": return Joy(p);
                case "key":
                    KeyCode k;
                    // Accepts any KeyCode name in any case, such as escape or Escape.
                    if (p.Length != 2 || !Enum.TryParse(p[1], true, out k)) return Say("usage: key escape");
                    Say("key " + k + " released");
                    // The release is set before Frame(), so it is in place when that frame's
                    // scripts run.
                    Input.SetKeyUp(k);
                    return Frame();
                case "trigger":
                case "collide": return Contact(p);
                case "send": return Send(p);
                default: return Say("unknown command '" + p[0] + "'; " + Help);
            }
        }
        catch (Exception e)
        {
            // Exception.ToString includes the stack trace; returning true keeps the session alive.
            return Say("'" + line + "' failed: " + e);
        }
    }

    /// <summary>
    /// Every output line starts with "&gt; "; returning true lets the usage branches end with
    /// return Say(...).
    /// </summary>
    static bool Say(string s) { Console.WriteLine("> " + s); return true; }

    /// <summary>
    /// Each delivered input is followed by exactly one frame, so scripts get one frame to react
    /// before the next command.
    /// </summary>
    static bool Frame() { Engine.RunFrames(1); return true; }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same on any locale; "1,5" fails, because
    /// thousands separators are not allowed.
    /// </summary>
    static bool TryNum(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

    /// <summary>
    /// Two decimals with a dot: 0.5f gives "0.50".
    /// </summary>
    static string F(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }

    /// <summary>
    /// Only x and y of the world position are shown; z is dropped.
    /// </summary>
    static string Pos(Transform t) { return "(" + F(t.position.x) + ", " + F(t.position.y) + ")"; }

    /// <summary>
    /// Show reads this once and reuses the result for all of its queries.
    /// </summary>
    static IEnumerable<GameObject> Live() { return Engine.LiveObjects; } // a fresh list each call

    /// <summary>
    /// Recurses up to the root: HitBox under An under Zombie_1 gives "Zombie_1/An/HitBox".
    /// </summary>
    static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

    // By name or path: GameObject.Find (active objects), else any live object by name or path end (inactive ones,
    // clones); "Zombie_*" takes the first whose name starts so (the scripts pick zombie types at random).
    static GameObject Lookup(string q, Func<GameObject, bool> want = null)
    {
        // A trailing * switches to prefix matching and skips GameObject.Find altogether.
        bool prefix = q.EndsWith("*");
        var g = prefix ? null : GameObject.Find(q);
        // A Find result that fails the filter is not used; the search falls through to all live
        // objects.
        if (g != null && (want == null || want(g))) return g;
        // Exact name, or a full path ending in "/" + q: "An/HitBox" matches "Zombie_1/An/HitBox"
        // but not "Zombie_1/XAn/HitBox".
        var all = Live().Where(o => (prefix ? o.name.StartsWith(q.TrimEnd('*')) : o.name == q || PathOf(o.transform).EndsWith("/" + q))
            && (want == null || want(o))).ToList();
        // An active match wins over inactive ones; with no match at all the result is null.
        return all.FirstOrDefault(o => o.activeInHierarchy) ?? all.FirstOrDefault();
    }

    // Why a button cannot take a press now (null: it can).
    static string Blocked(GameObject g, Button b)
    {
        if (!g.activeInHierarchy) return "is not active";
        if (!b.enabled || !b.interactable) return "is not interactable";
        // Walks from the button itself up to the root, so a group on any ancestor can block the
        // press.
        for (var t = g.transform; t != null; t = t.parent)
        {
            var cg = t.GetComponent<CanvasGroup>();
            // A disabled CanvasGroup is ignored; an enabled one blocks if either raycasts or
            // interactable is off.
            if (cg != null && cg.enabled && (!cg.blocksRaycasts || !cg.interactable))
                return "is behind the CanvasGroup of " + t.name + " (" + (cg.blocksRaycasts ? "not interactable" : "not taking raycasts") + ")";
        }
        // Show reuses this to mark listed buttons as blocked or off.
        return null;
    }

    static bool Click(string name, Vector2? touch)
    {
        // The filter passes over same-named objects without a Button, such as a Text.
        var g = Lookup(name, o => o.GetComponent<Button>() != null);
        if (g == null) return Say("no button named " + name);
        var b = g.GetComponent<Button>();
        var why = Blocked(g, b);
        // A blocked button is reported and no frame runs.
        if (why != null) return Say("cannot press " + name + ": it " + why);
        Say(touch == null ? "click " + name : "touch " + F(touch.Value.x) + " " + F(touch.Value.y) + " on " + name);
        if (touch != null) Input.SetTouches(touch.Value);
        // Invoking onClick runs the listeners at once, before the frame that follows.
        b.onClick.Invoke();
        return Frame();
    }

    static bool Joy(string[] p)
    {
        // Takes the first ETCJoystick in Engine.LiveObjects order.
        var j = Live().Select(o => o.GetComponent<ETCJoystick>()).FirstOrDefault(c => c != null);
        float x = 0, y = 0;
        // "joy off" must be exactly two words; "joy off 3" fails parsing and gives usage.
        bool off = p.Length == 2 && p[1].ToLowerInvariant() == "off";
        // Usage is checked before the joystick, so a malformed command reports usage even in a
        // scene without one.
        if (!off && (p.Length != 3 || !TryNum(p[1], out x) || !TryNum(p[2], out y))) return Say("usage: joy X Y | joy off");
        if (j == null) return Say("no joystick in this scene");
        if (!j.gameObject.activeInHierarchy) return Say("cannot use the joystick: it is not active");
        if (off)
        {
            // When moving is null or refers to another joystick, nothing is invoked.
            if (moving != j) return Say("the joystick is not being moved");
            // Cleared before onMoveEnd, so the state is released even if a listener throws.
            moving = null;
            Say("joystick released");
            j.onMoveEnd.Invoke();
            return Frame();
        }
        Say("joystick at " + F(x) + " " + F(y));
        // onMoveStart fires only on the first joy X Y of a move. For joy 1 0, joy 0 1, joy off:
        // start, move (1,0), move (0,1), end, with one frame after each command.
        if (moving != j) { moving = j; j.onMoveStart.Invoke(); }
        var v = new Vector2(x, y);
        j.onMove.Invoke(v);
        // onMove and onMoveSpeed get the same vector.
        j.onMoveSpeed.Invoke(v);
        return Frame();
    }

    // An enabled collider on an active object (itself, or with children: any below it).
    static bool HasCollider(Transform t, bool children)
    {
        // An inactive object fails, and so does its whole subtree, since activeInHierarchy is
        // false below it.
        if (!t.gameObject.activeInHierarchy) return false;
        var c = t.GetComponent<Collider2D>();
        if (c != null && c.enabled) return true;
        if (children)
            for (int i = 0; i < t.childCount; i++)
                if (HasCollider(t.GetChild(i), true)) return true;
        return false;
    }

    static bool Contact(string[] p)
    {
        // Usage echoes the word typed, trigger or collide.
        if (p.Length != 3) return Say("usage: " + p[0] + " A B");
        var a = Lookup(p[1]);
        // Because b must differ from a, "collide X X" with only one X reports no object named X.
        var b = Lookup(p[2], o => o != a); // "collide Bulet(Clone) Bulet(Clone)": two different bullets
        if (a == null || b == null) return Say("no object named " + (a == null ? p[1] : p[2]));
        // With timeScale 0, nothing is delivered and no frame runs.
        if (Time.timeScale == 0) return Say("time is stopped, physics would deliver nothing");
        // A passes if it or any active descendant has an enabled collider, such as a zombie's
        // HitBox; B needs one on its own object.
        if (!HasCollider(a.transform, true)) return Say(p[1] + " has no active enabled collider, physics would deliver nothing");
        if (!HasCollider(b.transform, false)) return Say(p[2] + " has no active enabled collider, physics would deliver nothing");
        if (p[0] == "trigger")
        {
            Say("trigger: " + a.name + " entered by " + b.name);
            Engine.DeliverTrigger(a, b);
            return Frame();
        }
        Say("collision: " + a.name + " hit " + b.name + " at " + Pos(a.transform));
        // The contact point is A's world position, the same one printed above.
        Engine.DeliverCollision(a, b, a.transform.position);
        return Frame();
    }

    static bool Send(string[] p)
    {
        // Takes three words, or four with an argument.
        if (p.Length < 3 || p.Length > 4) return Say("usage: send A METHOD [ARG]");
        var a = Lookup(p[1]);
        if (a == null) return Say("no object named " + p[1]);
        if (!a.activeInHierarchy) return Say("cannot send to " + p[1] + ": it is not active");
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Searches instance methods, public or not, on each MonoBehaviour of A by exact name.
        if (!a.GetComponents<MonoBehaviour>().Any(m => m.GetType().GetMethod(p[2], all) != null))
            return Say("no component of " + a.name + " has " + p[2]);
        // Without an argument, SendMessage is called with the name alone.
        if (p.Length == 3) { Say("send " + p[2] + " to " + a.name); a.SendMessage(p[2]); return Frame(); }
        int i; float f;
        // Tried as int, then float, then kept as a string: "3" gives int 3, "2.5" gives 2.5f,
        // "1e3" gives 1000f, "abc" gives "abc".
        object arg = int.TryParse(p[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i
            : TryNum(p[3], out f) ? (object)f : p[3];
        Say("send " + p[2] + "(" + p[3] + ") to " + a.name);
        a.SendMessage(p[2], arg);
        return Frame();
    }

    // ---------- show ----------
    static bool Visible(GameObject g)
    {
        // Visible means active, with no CanvasGroup on the way up at alpha 0.001 or below; a
        // group's enabled flag is not consulted here.
        if (!g.activeInHierarchy) return false;
        for (var t = g.transform; t != null; t = t.parent)
        {
            var cg = t.GetComponent<CanvasGroup>();
            if (cg != null && cg.alpha <= 0.001f) return false;
        }
        return true;
    }

    static void Line(string label, IEnumerable<string> items)
    {
        var l = items.ToList();
        // An empty list prints "-"; otherwise items are joined by " | ".
        Say(label + ": " + (l.Count == 0 ? "-" : string.Join(" | ", l)));
    }

    static void Show()
    {
        var live = Live();
        Say("scene: " + Engine.SceneName);
        // A panel counts when it is active and its own CanvasGroup has alpha above 0; its
        // ancestors' groups are not checked.
        Line("panels", live.Where(g => g.GetComponent<BasePanel>() != null && g.activeInHierarchy
            && g.GetComponent<CanvasGroup>() != null && g.GetComponent<CanvasGroup>().alpha > 0).Select(g => g.name));
        Line("texts", live.Where(g => g.GetComponent<Text>() != null && g.GetComponent<Text>().enabled && Visible(g)).Select(g =>
        {
            var t = g.GetComponent<Text>();
            // Newlines print as \n, so each Text stays on one output line.
            return g.transform.parent.name + "/" + g.name + " \"" + (t.text ?? "").Replace("\n", "\\n") + "\"" + Alpha(t.color);
        }));
        // The Image of a button is left out here; it is listed under buttons.
        Line("images", live.Where(g => g.GetComponent<Image>() != null && g.GetComponent<Button>() == null && Visible(g)).Select(g =>
        {
            var im = g.GetComponent<Image>();
            var c = im.color;
            // Fill is shown only below 1, and rgb only when a channel is below 1: tint (1, 0.5,
            // 0.5) adds " rgb=1.00,0.50,0.50".
            return g.name + Alpha(c) + (im.fillAmount < 1 ? " fill=" + F(im.fillAmount) : "")
                + (c.r < 1 || c.g < 1 || c.b < 1 ? " rgb=" + F(c.r) + "," + F(c.g) + "," + F(c.b) : "");
        }));
        Line("buttons", live.Where(g => g.GetComponent<Button>() != null && Visible(g)).Select(g =>
        {
            var b = g.GetComponent<Button>();
            var sp = b.image != null && b.image.sprite != null && !string.IsNullOrEmpty(b.image.sprite.name) ? "[" + b.image.sprite.name + "]" : "";
            // Visible buttons are already active, so blocked here means a disabled Button or a
            // CanvasGroup stops it; off means not interactable.
            return g.name + sp + (Blocked(g, b) == null ? "" : b.interactable ? " (blocked)" : " (off)");
        }));
        if (BuletManager.get != null)
            Line("ammo", BuletManager.get.buletIcon.Where(i => i.activeSelf).Select(i => F(i.GetComponent<_2dxFX_EnergyBar>().BarProgress)));
        if (PlayerManager.get != null && PlayerManager.get.MainPlayer != null)
            Say("runner: " + Pos(PlayerManager.get.MainPlayer.transform) + (Time.timeScale == 0 ? "  (time stopped)" : ""));
        var ground = live.Select(g => g.GetComponent<RoundFlow>()).FirstOrDefault(r => r != null);
        // The scenery line appears only when a main camera, Walls and a RoundFlow all exist.
        if (Camera.main != null && Walls.get != null && ground != null)
            Say("scenery: camera y " + F(Camera.main.transform.position.y) + " | walls y " + F(Walls.get.transform.position.y)
                + " | ground y " + string.Join(" ", ground.Rounds.Select(r => F(r.transform.position.y))));
        Line("zombies", live.Select(g => g.GetComponent<Zombie>()).Where(z => z != null)
            .Select(z => z.name + " type " + z.type + " " + Pos(z.transform) + " hp " + z.Health));
        Line("bullets", live.Select(g => g.GetComponent<Bulet>()).Where(b => b != null)
            .Select(b => b.name + " type " + b.type + " " + Pos(b.transform)));
        Line("effects", live.Where(g => g.GetComponent<BoomTrigger>() != null || g.GetComponent<ShootTarget>() != null
            || g.GetComponent<GreenBlood>() != null).Select(g => g.name + " " + Pos(g.transform)));
        // Only sources that are playing and have a clip count; the child named BGM is the music,
        // and every other source counts as a sound.
        var playing = live.Select(g => g.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying && a.clip != null).ToList();
        Line("music", playing.Where(a => a.name == "BGM").Select(a => a.clip.name + Vol(a)));
        Line("sounds", playing.Where(a => a.name != "BGM").Select(a => a.clip.name + Vol(a)));
    }

    /// <summary>
    /// Alpha is shown only below 0.995: 1 and 0.996 print nothing, 0.5 prints " a=0.50".
    /// </summary>
    static string Alpha(Color c) { return c.a < 0.995f ? " a=" + F(c.a) : ""; }

    /// <summary>
    /// The same 0.995 threshold applies to volume.
    /// </summary>
    static string Vol(AudioSource a) { return a.volume < 0.995f ? " vol " + F(a.volume) : ""; }
}
