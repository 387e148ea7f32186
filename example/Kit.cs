/*
 * Small builder helpers for the scene files: they stand in for what Unity's scene and prefab assets
 * hold (objects, serialized field values, button wiring, clips).
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EvnoVia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEditor.Events;

namespace Example
{
    public static class Kit
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        // An object at a world position (under parent, if any).
        public static GameObject Obj(string name, Transform parent, Vector3 position)
        {
            GameObject go = Obj(name, parent);
            go.transform.position = position;
            return go;
        }

        public static GameObject UI(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            return go.AddComponent<T>();
        }

        // A new object named NAME with component T.
        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Obj(name, parent, active).AddComponent<T>();
        }

        static FieldInfo Field(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, All | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new ArgumentException(type.Name + " has no field " + field);
        }

        public static void Set(object target, string field, object value)
        {
            Field(target.GetType(), field).SetValue(target, value);
        }

        // Sets several fields: Set(target, "a", 1, "b", 2).
        public static void Set(object target, params object[] pairs)
        {
            for (int i = 0; i + 1 < pairs.Length; i += 2) Set(target, (string)pairs[i], pairs[i + 1]);
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent, bool active = true)
        {
            return UI(name, parent, active).AddComponent<Image>();
        }

        public static Button Button(string name, Transform parent, string label, UnityAction onClick, bool active = true)
        {
            GameObject go = UI(name, parent, active);
            Image image = go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            b.targetGraphic = image;
            Text(name + " Label", go.transform, label);
            if (onClick != null) UnityEventTools.AddPersistentListener(b.onClick, onClick);
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, string label, bool isOn = false, UnityAction<bool> onChange = null)
        {
            GameObject go = UI(name, parent);
            Toggle t = go.AddComponent<Toggle>();
            t.targetGraphic = go.AddComponent<Image>();
            t.graphic = Image(name + " Check", go.transform);
            if (label != null) Text(name + " Label", go.transform, label);
            t.isOn = isOn;
            if (onChange != null) UnityEventTools.AddPersistentListener(t.onValueChanged, onChange);
            return t;
        }

        public static InputField Input(string name, Transform parent, string placeholder = "")
        {
            GameObject go = UI(name, parent);
            InputField f = go.AddComponent<InputField>();
            f.textComponent = Text(name + " Text", go.transform);
            f.placeholder = Text(name + " Placeholder", go.transform, placeholder);
            return f;
        }

        public static Slider Slider(string name, Transform parent, float min = 0f, float max = 1f, UnityAction<float> onChange = null)
        {
            Slider s = UI(name, parent).AddComponent<Slider>();
            s.minValue = min;
            s.maxValue = max;
            if (onChange != null) UnityEventTools.AddPersistentListener(s.onValueChanged, onChange);
            return s;
        }

        // A screen-space canvas root (built inactive when its builder sets fields first).
        public static Canvas Canvas(string name, Transform parent = null, bool active = true)
        {
            GameObject go = UI(name, parent, active);
            ((RectTransform)go.transform).sizeDelta = new Vector2(1280, 720);
            return go.AddComponent<Canvas>();
        }

        // The camera tagged MainCamera, at a position looking at a point.
        public static Camera MainCamera(Vector3 position, Vector3 lookAt)
        {
            GameObject go = Obj("Main Camera", null, position);
            go.tag = "MainCamera";
            go.transform.LookAt(lookAt);
            return go.AddComponent<Camera>();
        }

        // Makes GO an AnimatedPanel's object: an Animation with one clip of the given length, whose
        // curve (ClipAlpha) fades the panel's CanvasGroup in and out.
        public static void PanelAnimation(GameObject go, float seconds = 0.3f)
        {
            Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
            anim.clip = new AnimationClip { name = go.name + " Show", length = seconds };
            if (!go.GetComponent<CanvasGroup>()) go.AddComponent<CanvasGroup>();
            if (!go.GetComponent<ClipAlpha>()) go.AddComponent<ClipAlpha>();
        }

        // A particle system on a new UI or world object.
        public static ParticleSystem Particles(string name, Transform parent, bool ui = false)
        {
            return (ui ? UI(name, parent) : Obj(name, parent)).AddComponent<ParticleSystem>();
        }

        // A VfxFactory with one particle prefab for every effect id.
        public static VfxFactory Vfx(Transform parent)
        {
            GameObject go = Obj("VfxFactory", parent, false);
            VfxFactory f = go.AddComponent<VfxFactory>();
            List<VfxFactory.VfxInfo> list = new List<VfxFactory.VfxInfo>();
            foreach (VfxFactory.vfx_id_type id in Enum.GetValues(typeof(VfxFactory.vfx_id_type)))
            {
                if (id == VfxFactory.vfx_id_type.VFX_ID_NONE) continue;
                GameObject prefab = EngineHost.CreatePrefab("Vfx " + id);
                prefab.AddComponent<ParticleSystem>();
                prefab.AddComponent<VfxLifetime>();
                list.Add(new VfxFactory.VfxInfo { id = id, prefab = prefab });
            }
            f._arrVfxInfo = list.ToArray();
            go.SetActive(true);
            return f;
        }

        // The XP bar (level, progress, fill, level-up text; CanvasGroup and Animator) and the XP
        // reward factory with its reward prefab, on a canvas.
        public static XpBar XpHud(Canvas canvas)
        {
            Transform c = canvas.transform;
            GameObject barGo = UI("XpBar", c, false);
            barGo.AddComponent<CanvasGroup>();
            RuntimeAnimatorController ctrl = new RuntimeAnimatorController { name = "XpBar" };
            ctrl.AddState("Idle", 1f, true);
            ctrl.AddState("Level Up", 1.5f).EnterOn("Level Up").Then("Idle");
            barGo.AddComponent<Animator>().runtimeAnimatorController = ctrl;
            XpBar bar = barGo.AddComponent<XpBar>();
            bar._LevelValueText = Text("XpLevel", barGo.transform);
            bar._ProgressText = Text("XpProgress", barGo.transform);
            bar._LevelUpText = Text("XpLevelUp", barGo.transform, "Level up!");
            bar._FillBarImage = Image("XpFill", barGo.transform);
            bar._FillBarImage.rectTransform.sizeDelta = new Vector2(300, 20);
            bar._FillAnimSpeed = 50f;
            ((RectTransform)barGo.transform).anchoredPosition = new Vector2(-400, 320);
            ((RectTransform)barGo.transform).sizeDelta = new Vector2(300, 20);

            GameObject factoryGo = UI("XpRewards", c, false);
            XpRewardFactory factory = factoryGo.AddComponent<XpRewardFactory>();
            factory._canvasRectTransform = (RectTransform)c;
            factory._targetRectTransform = (RectTransform)barGo.transform;
            factory._particleSystem = Particles("XpParticles", factoryGo.transform, true);
            GameObject reward = EngineHost.CreatePrefab("XpReward");
            reward.AddComponent<RectTransform>();
            factory._xpRewardPrefab = reward.AddComponent<XpReward>();
            barGo.SetActive(true);
            factoryGo.SetActive(true);
            return bar;
        }

        // The yes/no popup, its canvas hidden until Show.
        public static void YesNo(Transform parent)
        {
            YesNoPopup popup = UI("YesNoPopup", parent).AddComponent<YesNoPopup>();
            popup._Canvas = UI("YesNoCanvas", popup.transform, false);
            popup._Title = Text("YesNoTitle", popup._Canvas.transform);
            popup._Description = Text("YesNoDescription", popup._Canvas.transform);
            Button("Yes", popup._Canvas.transform, "Yes", popup.Yes);
            Button("No", popup._Canvas.transform, "No", popup.No);
        }

        // A named one-pixel sprite standing in for an icon or a portrait.
        public static Sprite Icon(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        public static AudioClip Clip(string name, float seconds)
        {
            return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * 44100)), 1, 44100, false);
        }
    }

    // Stands in for an AnimatedPanel's clip curve: the panel's CanvasGroup alpha follows the clip's
    // time, so a hidden panel is not drawn (and `screen` skips it) nor hit by touches.
    public class ClipAlpha : MonoBehaviour
    {
        void LateUpdate()
        {
            Animation anim = GetComponent<Animation>();
            AnimationState s = anim.clip != null ? anim[anim.clip.name] : null;
            CanvasGroup g = GetComponent<CanvasGroup>();
            if (s != null) g.blocksRaycasts = (g.alpha = Mathf.Clamp01(s.normalizedTime)) > 0f;
        }
    }

    // Stands in for the effect prefabs' own end: a one-shot effect removes itself after 2 s.
    public class VfxLifetime : MonoBehaviour
    {
        void Start() { Destroy(gameObject, 2f); }
    }

    // Stands in for an EventTrigger (PointerDown) on a full-screen image: a touch that begins
    // anywhere calls the target's method by name.
    public class PressOnTouch : MonoBehaviour
    {
        public MonoBehaviour Target;
        public string Method = "Press";

        void Update()
        {
            if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) Target.SendMessage(Method);
        }
    }
}
