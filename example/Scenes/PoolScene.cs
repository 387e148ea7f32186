/*
 * The pool scene: the water with its ripples, one crystal a rock (the last one the SOS crystal), the
 * splash sound, and the HUD with the back button, one exercise button a rock plus SOS, the
 * breathing exercises and the XP bar.
 */
using System;
using System.Collections.Generic;
using EvnoVia;
using EvnoVia.Pool;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;
using GameHud = EvnoVia.Pool.GameHud;

namespace Example
{
    /// <summary>
    /// Builds the pool scene in code. It sets up the camera, event system, effects and water. It
    /// then makes a Game object with one crystal per island rock plus an SOS crystal, laid out in a
    /// ring. Finally it adds a HUD canvas with one exercise button and one breathing exercise panel
    /// per crystal. Button i and exercise i are added in the same loop, so the index a button sends
    /// to hud.StartExercise lines up with its place in the exercise list. The Game, the canvas and
    /// the HUD object are switched on only at the end.
    /// </summary>
    public static class PoolScene
    {
        /// <summary>
        /// The breathing exercise component is looked up by its full name in the assembly that
        /// holds ApplicationManager, then added through this Type.
        /// </summary>
        static readonly Type Breathing = typeof(ApplicationManager).Assembly.GetType("EvnoVia.SyncWithYourBreathing");

        public static void Build()
        {
            Kit.MainCamera(new Vector3(0, 8, -6), Vector3.zero);
            Kit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem", null);
            Kit.Vfx(null);
            RippleSharp ripples = Kit.Add<RippleSharp>("Water", null);

            GameObject gameGo = Kit.Obj("Game", null, false);
            Game game = Kit.Add<Game>(gameGo);
            game._Ripples = ripples;
            game._Crystals = Kit.Obj("Crystals", null).transform;
            // One extra slot for SOS: with a RockCount of 3, count is 4, which gives Crystal1 to
            // Crystal3 plus CrystalSOS.
            int count = IslandScene.RockCount + 1;
            for (int i = 0; i < count; i++)
            {
                // Spreads the crystals evenly on a circle of radius 3 around the origin. With
                // count 4, crystal 1 sits at angle 0, at (3, 0, 0), and crystal 2 a quarter turn
                // on, at about (0, 0, 3).
                float a = Mathf.PI * 2 * i / count;
                GameObject crystal = Kit.Obj(i < count - 1 ? "Crystal" + (i + 1) : "CrystalSOS", game._Crystals, new Vector3(Mathf.Cos(a) * 3, 0, Mathf.Sin(a) * 3));
                Kit.Add<BoxCollider>(crystal);
                crystal.SetActive(false);
            }
            game._SplashSfx = Kit.Add<AudioSource>(Kit.Obj("SplashSfx", gameGo.transform));
            game._SplashSfx.clip = Kit.Clip("splash", 1.5f);

            Canvas canvas = Kit.Canvas("PoolHud", null, false);
            Transform c = canvas.transform;
            Kit.XpHud(canvas);
            GameObject hudGo = Kit.UI("Hud", c, false);
            GameHud hud = Kit.Add<GameHud>(hudGo);
            hud._Ripples = ripples;
            hud._BackButton = Kit.Button("Back", c, "Back", hud.Back);
            hud._ExerciseButtons = Kit.UI("ExerciseButtons", c).transform;
            for (int i = 0; i < count; i++)
            {
                string name = i < count - 1 ? "Exercise" + (i + 1) : "SOS";
                // The last index gets the SOS name and label, and the others are numbered from 1.
                Button b = Kit.Button(name, hud._ExerciseButtons, i < count - 1 ? "Breathe with crystal " + (i + 1) : "SOS", null);
                UnityEventTools.AddIntPersistentListener(b.onClick, hud.StartExercise, i);
                // The clip length grows by 5 seconds per index: the first exercise gets 20 seconds
                // and the third gets 30.
                hud._Exercises.Add(BuildExercise(c, i < count - 1 ? "Exercise " + (i + 1) : "SOS", 20f + 5f * i));
            }

            // Switched on only after the crystals, the HUD fields and the exercises all exist.
            gameGo.SetActive(true);
            canvas.gameObject.SetActive(true);
            hudGo.SetActive(true);
        }

        // A breathing exercise: its prompts (hold, release; headphones; complete), its animator's
        // parameters, its audio clip, and a full-screen press area.
        static GameObject BuildExercise(Transform parent, string title, float clipSeconds)
        {
            // Strips spaces, so "Exercise 1" gives object names such as Exercise1Panel and
            // Exercise1Hold.
            string id = title.Replace(" ", "");
            GameObject go = Kit.UI(id + "Panel", parent, false);
            Kit.Text(id + "Title", go.transform, title);
            CanvasGroup hold = Prompt(go.transform, id + "Hold", "Hold your finger down and breathe in...");
            CanvasGroup release = Prompt(go.transform, id + "Release", "Let go and breathe out...");
            CanvasGroup headphones = Prompt(go.transform, id + "Headphones", "Put on your headphones, then let go.");
            CanvasGroup complete = Prompt(go.transform, id + "Complete", "Well done.");

            RuntimeAnimatorController ctrl = new RuntimeAnimatorController { name = "Breathing" };
            ctrl.AddState("Breathing", 1f, true);
            ctrl.AddState("Headphones", 1f, true).EnterWhile("Headphones Warning");
            go.AddComponent<Animator>().runtimeAnimatorController = ctrl;
            AudioSource audio = go.AddComponent<AudioSource>();
            audio.clip = Kit.Clip("Breathing " + title, clipSeconds);

            // The cast is needed because the component is added by Type rather than by a generic
            // call.
            MonoBehaviour exercise = (MonoBehaviour)go.AddComponent(Breathing);
            // The prompt list repeats the same hold and release CanvasGroups three times, in turn.
            Kit.Set(exercise,
                "_Prompts", new List<CanvasGroup> { hold, release, hold, release, hold, release },
                "_HeadphonesPrompt", headphones,
                "_CompletePrompt", complete);
            PressOnTouch press = go.AddComponent<PressOnTouch>();
            // The full-screen press area is pointed at the exercise component.
            press.Target = exercise;
            return go;
        }

        static CanvasGroup Prompt(Transform parent, string name, string text)
        {
            Text t = Kit.Text(name, parent, text);
            CanvasGroup g = t.gameObject.AddComponent<CanvasGroup>();
            // Each prompt starts fully transparent.
            g.alpha = 0;
            return g;
        }
    }
}
