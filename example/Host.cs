/*
 * The host's part of the engine: registers the scene builders and prefabs, starts the menu scene and
 * runs the commands of DESIGN.md section 6 (screen, click, type, tap, touch, hold, drag, walk, wait,
 * pause, scene).
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using EvnoVia;

namespace Example
{
    /// <summary>
    /// Every command works on the engine state that Start sets up, so Start runs once before any
    /// call to Execute; the class keeps no state of its own between commands.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Every number is parsed and printed with the invariant culture, so "0.5" reads and prints
        /// with a dot whatever the machine's locale is.
        /// </summary>
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Start()
        {
            EngineHost.DestroyAll();
            // These layer names must exist before any scene is built: CaveScene puts the bookshelf
            // on "InteractiveElement" through NameToLayer, and FreePoint masks rays with the same
            // name.
            EngineHost.DefineLayer(8, "Player");
            EngineHost.DefineLayer(9, "InteractiveElement");
            // Each name maps to a builder that runs when that scene loads. Only "menu" is loaded
            // here; the `scene` command prints whichever one is active.
            EngineHost.RegisterScene("menu", MenuScene.Build);
            EngineHost.RegisterScene("intro", IntroScene.Build);
            EngineHost.RegisterScene("island", IslandScene.Build);
            EngineHost.RegisterScene("cave", CaveScene.Build);
            EngineHost.RegisterScene("pool", PoolScene.Build);
            EngineHost.RegisterScene("treehouse", TreeHouseScene.Build);
            // The loading screen is built once, now, and registered under a resource path instead
            // of a scene name.
            EngineHost.RegisterPrefab("prefabs/LoadingScreen", LoadingScreenPrefab.Build());
            // EVNOVIA_LAUNCH_NOTIFICATION=PROFILE: the app starts from a tap on that profile's notification.
            string launch = Environment.GetEnvironmentVariable("EVNOVIA_LAUNCH_NOTIFICATION");
            if (!string.IsNullOrEmpty(launch)) UTNotifications.Manager.LaunchNotification = new UTNotifications.ReceivedNotification(launch);
            EngineHost.LoadFirstScene("menu");
            // Three frames run so the menu's start-up code has finished before the first command
            // is read.
            EngineHost.Step(3);
        }

        /// <summary>
        /// Parses and runs one command line. Blank lines and lines starting with # do nothing.
        /// Problems are printed as "Error:" lines and never thrown, so a script keeps running after
        /// a bad line.
        /// </summary>
        public static void Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            // After the trim the line is not empty, so w[0] always exists; any further w[n] may be
            // missing.
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // The text after the command word, with its inner spaces kept, so "click Start Button"
            // gives the name "Start Button".
            string rest = line.Substring(w[0].Length).Trim();
            try
            {
                switch (w[0])
                {
                    case "screen": Screen(); break;
                    case "click": Click(rest); break;
                    // The name is the second word, and the text is everything after that word,
                    // spaces kept: "type Name  Hi there" gives "Hi there". The search starts after
                    // the command word so the command cannot match the name.
                    case "type": Type(w[1], line.Substring(line.IndexOf(w[1], w[0].Length) + w[1].Length).Trim()); break;
                    case "tap": Tap(rest); break;
                    case "touch": Touch(P(w[1], w[2]), P(w[1], w[2]), 0.1f); break;
                    case "hold": Touch(P(w[1], w[2]), P(w[1], w[2]), F(w[3])); break;
                    // A drag may turn the camera, so the view angles are printed after it.
                    case "drag": Touch(P(w[1], w[2]), P(w[3], w[4]), F(w[5])); View(); break;
                    case "walk": Walk(rest); break;
                    case "wait": EngineHost.RunFor(F(w[1])); break;
                    // One paused frame, then one frame running again.
                    case "pause": EngineHost.Pause(true); EngineHost.Step(1); EngineHost.Pause(false); EngineHost.Step(1); break;
                    case "scene": Console.WriteLine("Scene is " + EngineHost.ActiveSceneName); break;
                    default: Console.WriteLine("Error: unknown command " + w[0]); break;
                }
            }
            catch (Exception e)
            {
                // A missing word (IndexOutOfRange) or a non-number (FormatException from F) is
                // reported as "bad arguments". Any other exception is printed in full.
                Console.WriteLine("Error: " + line + ": " + (e is IndexOutOfRangeException || e is FormatException ? "bad arguments" : e.ToString()));
            }
        }

        static float F(string s) { return float.Parse(s, Inv); }
        static Vector2 P(string x, string y) { return new Vector2(F(x), F(y)); }

        // Every active, drawn object in hierarchy order (roots in creation order, children in sibling
        // order); a CanvasGroup at alpha 0 hides its subtree.
        static List<GameObject> Objects()
        {
            List<GameObject> list = new List<GameObject>();
            // Only root transforms start a walk, so each object is reached once, through its
            // parent.
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                if (t.parent == null) Walk(t, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            // An inactive object ends the walk for its whole subtree.
            if (!t.gameObject.activeInHierarchy) return;
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            // A disabled CanvasGroup does not hide anything, even at alpha 0.
            if (g && g.enabled && g.alpha <= 0f) return;
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i), list);
        }

        // The line `screen` prints for one object, or null when it shows nothing of interest.
        static string Describe(GameObject go)
        {
            // The checks run in this order and the first match wins, so an object with both a
            // Button and an Image is listed once, as a Button.
            Button b = go.GetComponent<Button>();
            if (Shown(b)) return "Button " + go.name + ": " + Label(go) + (b.interactable ? "" : " (disabled)");
            Toggle tg = go.GetComponent<Toggle>();
            // The label follows the state after a space, for example "Toggle Music: on Music".
            if (tg && tg.enabled) return "Toggle " + go.name + ": " + (tg.isOn ? "on" : "off") + Label(go, " ");
            InputField f = go.GetComponent<InputField>();
            if (f && f.enabled) return "InputField " + go.name + ": " + f.text;
            Slider s = go.GetComponent<Slider>();
            if (s && s.enabled) return "Slider " + go.name + ": " + s.value.ToString("0.##", Inv);
            Image img = go.GetComponent<Image>();
            if (img && img.enabled)
            {
                // The XP bar's fill shows by its width within the bar's own width.
                XpBar xp = go.transform.parent ? go.transform.parent.GetComponent<XpBar>() : null;
                // For example, a fill 150 wide in a bar 300 wide gives 0.5, printed as "Bar
                // XpFill: 50%".
                if (xp && xp._FillBarImage == img) return Bar(go, img.rectTransform.sizeDelta.x / ((RectTransform)xp.transform).sizeDelta.x);
                // An image filled less than 1 is shown as a bar: 0.25 prints as 25%.
                if (img.fillAmount < 1f) return Bar(go, img.fillAmount);
                if (img.sprite != null) return "Image " + go.name + ": " + img.sprite.name;
            }
            Text t = go.GetComponent<Text>();
            if (t && t.enabled && !IsPart(go)) return "Text " + go.name + ": " + t.text.Replace("\n", " / ");
            return null;
        }

        // A button is drawn and hit by a touch only while its own Image is enabled (HideHud disables it).
        static bool Shown(Button b)
        {
            Image i = b ? b.GetComponent<Image>() : null;
            // A button without an Image counts as shown. A null button is never shown.
            return b && b.enabled && (!i || i.enabled);
        }

        /// <summary>
        /// The percentage is rounded to a whole number: 0.456 prints as "46%".
        /// </summary>
        static string Bar(GameObject go, float fill) { return "Bar " + go.name + ": " + (fill * 100).ToString("0", Inv) + "%"; }

        static string Label(GameObject go, string prefix = "")
        {
            // GetComponentInChildren also checks the object itself, and the first Text it finds is
            // the label.
            Text t = go.GetComponentInChildren<Text>();
            return t ? prefix + t.text.Replace("\n", " / ") : "";
        }

        // A text shown as part of a button, toggle or input field (its label) is not listed alone.
        static bool IsPart(GameObject go)
        {
            for (Transform p = go.transform.parent; p != null; p = p.parent)
            {
                if (p.GetComponent<InputField>()) return true;
                // A button or toggle hides only the first Text below it, the one Label prints.
                // Other texts under it are still listed. Everything below an input field is
                // hidden.
                if ((p.GetComponent<Button>() || p.GetComponent<Toggle>()) && p.GetComponentInChildren<Text>() == go.GetComponent<Text>()) return true;
            }
            return false;
        }

        // The UI, then what sounds (audio sources playing) and the solid world objects in sight.
        static void Screen()
        {
            // World names are collected during the walk and printed at the end on one line, after
            // all the UI and audio lines.
            List<string> world = new List<string>();
            foreach (GameObject go in Objects())
            {
                string s = Describe(go);
                if (s != null) Console.WriteLine(s);
                AudioSource a = go.GetComponent<AudioSource>();
                if (a && a.enabled && a.isPlaying && a.clip != null)
                    Console.WriteLine("Audio " + go.name + ": " + a.clip.name + " at " + a.time.ToString("0.0", Inv) + "/" + a.clip.length.ToString("0.0", Inv) + " s, volume " + a.volume.ToString("0.##", Inv));
                Collider col = go.GetComponent<Collider>();
                // Triggers and UI objects (RectTransform) are left out of the world list.
                if (col && !col.isTrigger && !(go.transform is RectTransform)) world.Add(go.name);
            }
            if (world.Count > 0) Console.WriteLine("World: " + string.Join(", ", world));
        }

        static GameObject Find(string name)
        {
            // The first visible object with exactly this name, in hierarchy order. Hidden
            // duplicates are never found.
            foreach (GameObject go in Objects())
                if (go.name == name) return go;
            return null;
        }

        static void Click(string name)
        {
            // A name that matches an object with no usable button or toggle does not stop the
            // search; later objects with the same name are still tried.
            foreach (GameObject go in Objects())
            {
                if (go.name != name) continue;
                Button b = go.GetComponent<Button>();
                // One frame runs so the click's effects show before the next command.
                if (Shown(b) && b.interactable) { b.onClick.Invoke(); EngineHost.Step(1); return; }
                Toggle t = go.GetComponent<Toggle>();
                // Setting isOn raises the toggle's onValueChanged, so its listeners run just as
                // they would for a real click.
                if (t && t.enabled && t.interactable) { t.isOn = !t.isOn; EngineHost.Step(1); return; }
            }
            // Buttons made by the scripts (list items) share a name: their label finds them.
            foreach (GameObject go in Objects())
            {
                Button b = go.GetComponent<Button>();
                // This must match the whole label, after newlines become " / ".
                if (Shown(b) && b.interactable && Label(go) == name) { b.onClick.Invoke(); EngineHost.Step(1); return; }
            }
            Console.WriteLine("Error: no active button or toggle " + name);
        }

        static void Type(string name, string text)
        {
            GameObject go = Find(name);
            InputField f = go ? go.GetComponent<InputField>() : null;
            Slider s = go ? go.GetComponent<Slider>() : null;
            // A slider is checked first, and the text must be a number: "type Volume 0.5". A
            // non-number ends up as "bad arguments".
            if (s) s.value = F(text);
            else if (f) f.text = text;
            else { Console.WriteLine("Error: no active input field or slider " + name); return; }
            EngineHost.Step(1);
        }

        static bool ScreenPoint(string name, out Vector2 point)
        {
            point = Vector2.zero;
            GameObject go = Find(name);
            if (!go) { Console.WriteLine("Error: no active object " + name); return false; }
            Vector3 p = Camera.main.WorldToScreenPoint(Centre(go));
            // z is the depth in front of the camera. At zero or less the x and y have no use as a
            // place on the screen.
            if (p.z <= 0) { Console.WriteLine("Error: " + name + " is behind the camera"); return false; }
            point = new Vector2(p.x, p.y);
            return true;
        }

        static Vector3 Centre(GameObject go)
        {
            Collider c = go.GetComponent<Collider>();
            // For a wide object, the centre of its collider is a better place to touch than its
            // pivot.
            return c ? c.bounds.center : go.transform.position;
        }

        static void Tap(string name)
        {
            if (ScreenPoint(name, out Vector2 p)) Touch(p, p, 0.06f);
        }

        // A touch from a to b over the given seconds (at least two frames), then released.
        static void Touch(Vector2 a, Vector2 b, float seconds)
        {
            // For example, with a frame length of 1/60 s, 0.5 s gives 30 frames and 0.06 s gives
            // round(3.6) = 4. Very short touches still last 2 frames.
            int frames = Math.Max(2, (int)Math.Round(seconds / EngineHost.FrameLength));
            EngineHost.TouchDown(0, a);
            EngineHost.Step(1);
            // On the last pass i equals frames, so the touch ends exactly on b. A touch that stays
            // in place sends no moves.
            for (int i = 1; i <= frames; i++)
            {
                if (a != b) EngineHost.TouchMove(0, Vector2.Lerp(a, b, (float)i / frames));
                EngineHost.Step(1);
            }
            EngineHost.TouchUp(0);
            // Two frames run after the release so its handlers have finished before the next
            // command.
            EngineHost.Step(2);
        }

        static void View()
        {
            if (Camera.main) Console.WriteLine("View: " + Camera.main.transform.eulerAngles.ToString());
        }

        static GameObject PlayerObject()
        {
            return CharacterLookup.Instance && CharacterLookup.Instance.Player ? CharacterLookup.Instance.Player.gameObject : null;
        }

        /// <summary>
        /// Distance on the ground only: (0,0,0) and (3,5,4) are 5 apart.
        /// </summary>
        static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

        // A point 250 px (or near that) from the player's screen point in direction dir, off the
        // interactive elements (a held touch on one moves nothing).
        static Vector2 FreePoint(Vector2 from, Vector2 dir)
        {
            int mask = LayerMask.GetMask("InteractiveElement");
            // The distances are tried in this order. If every point lands on an interactive
            // element, the 250 px point is used anyway.
            foreach (float d in new[] { 250f, 320f, 200f, 400f, 150f, 500f })
            {
                Vector2 p = from + dir * d;
                if (!Physics.Raycast(Camera.main.ScreenPointToRay(p), Mathf.Infinity, mask)) return p;
            }
            return from + dir * 250f;
        }

        // Holds a touch 250 px from the player toward NAME on the screen until the player is within
        // reach of it (inside its trigger, if it has one), stops moving for a second, or 30 s pass.
        static void Walk(string name)
        {
            GameObject target = Find(name), player = PlayerObject();
            if (!target || !player) { Console.WriteLine("Error: no active object " + (target ? "Player" : name)); return; }
            Camera cam = Camera.main;
            bool down = false;
            Vector3 last = player.transform.position;
            Collider trigger = target.GetComponent<Collider>(), body = player.GetComponent<Collider>();
            // For a trigger, the reach is its smaller half-size on the ground plus the player's
            // half-width: extents 1 and 2 with a body of 0.3 give 1.3 m. Otherwise the reach is
            // 1.2 m.
            float still = 0, reach = trigger && trigger.isTrigger && body ? Mathf.Min(trigger.bounds.extents.x, trigger.bounds.extents.z) + body.bounds.extents.x : 1.2f;
            // The time is simulated, counted in frames, so the 30 s limit does not depend on
            // wall-clock time.
            for (float t = 0; t < 30f; t += EngineHost.FrameLength)
            {
                // Either object can be destroyed during the walk, for example by a scene change;
                // Unity's null check ends the loop.
                if (!target || !player || Flat(player.transform.position, Centre(target)) < reach) break;
                Vector3 from = cam.WorldToScreenPoint(player.transform.position), to = cam.WorldToScreenPoint(Centre(target));
                Vector2 dir = new Vector2(to.x - from.x, to.y - from.y);
                // A negative z means the target is behind the camera, where its projected point
                // comes out mirrored, so the direction is flipped.
                if (to.z < 0) dir = -dir;
                Vector2 p = FreePoint(new Vector2(from.x, from.y), dir.normalized);
                // The first frame presses the touch; after that the same touch is moved, so it
                // stays held for the whole walk.
                if (!down) { EngineHost.TouchDown(0, p); down = true; } else EngineHost.TouchMove(0, p);
                EngineHost.Step(1);
                // A move under 1e-4 per frame (squared 1e-8) counts as standing still; any larger
                // move resets the count.
                still = (player.transform.position - last).sqrMagnitude < 1e-8f ? still + EngineHost.FrameLength : 0;
                last = player.transform.position;
                // The t > 1 check gives the player a second to start moving before a stop can end
                // the walk.
                if (still > 1f && t > 1f) break;
            }
            if (down) { EngineHost.TouchUp(0); EngineHost.Step(2); }
            if (target && player)
                Console.WriteLine("Walked to " + name + " (" + Flat(player.transform.position, Centre(target)).ToString("0.0", Inv) + " m away)");
        }
    }
}
