/*
 * The cave scene: the first-person view on the main camera, the bookshelf that a tap opens, its
 * panel (story list from the preview prefab, details with one StoryAudioPlayer per chapter, content
 * warning), the cave's ambience, and the HUD's back button. Each story of stories.json gets its
 * resources here, with made-up clip lengths.
 */
using System;
using System.Collections.Generic;
using EvnoVia;
using EvnoVia.Cave;
using UnityEngine;
using UnityEngine.UI;
using UnityEditor.Events;
using GameHud = EvnoVia.Cave.GameHud;

namespace Example
{
    /// <summary>
    /// Builds the cave when the scene named "cave" loads; Host.Start registers Build under that
    /// name.
    /// </summary>
    public static class CaveScene
    {
        public static void Build()
        {
            Camera cam = Kit.MainCamera(new Vector3(0, 1.6f, 0), new Vector3(0, 1.6f, 5));
            // While the camera is inactive, FirstPersonPlayer's Awake waits until the camera is
            // activated again, so it wakes on an object that already has its Camera.
            cam.gameObject.SetActive(false);
            Kit.Add<FirstPersonPlayer>(cam.gameObject);
            cam.gameObject.SetActive(true);
            // Without an EventSystem, the UI buttons built below would get no pointer events.
            Kit.Add<UnityEngine.EventSystems.EventSystem>("EventSystem", null);

            AudioSource ambience = Kit.Add<AudioSource>("CaveAmbience", null);
            ambience.clip = Kit.Clip("cave_ambience", 60f);
            ambience.loop = true;
            ambience.volume = 0.8f;
            ambience.Play();

            Kit.Add<Game>("Game", null);

            // The HUD first: the bookshelf's interaction and the player reach it through Instance.
            Canvas hudCanvas = Kit.Canvas("CaveHud", null, false);
            GameHud hud = Kit.Add<GameHud>(hudCanvas.gameObject);
            Button back = Kit.Button("Back", hudCanvas.transform, "Back", hud.Back);
            ((RectTransform)back.transform).anchoredPosition = new Vector2(-560, 300);
            // _BackButton is set by reflection while the canvas is still inactive, so GameHud
            // already has it when the canvas is activated.
            Kit.Set(hud, "_BackButton", back);
            hudCanvas.gameObject.SetActive(true);

            // The panel must exist first: the bookshelf object below needs it for its _Bookshelf
            // field.
            Bookshelf shelf = BuildBookshelfPanel(ambience);

            GameObject shelfObject = Kit.Obj("Bookshelf", null, false);
            shelfObject.transform.position = new Vector3(0, 1.5f, 5);
            // Host's walk keeps its held touches off this layer, because a touch held on it moves
            // nothing.
            shelfObject.layer = LayerMask.NameToLayer("InteractiveElement");
            // The given position is set in world space after parenting: 1.7 above the shelf's
            // centre.
            Kit.Obj("SelectionBillboard", shelfObject.transform, new Vector3(0, 3.2f, 5));
            Kit.Add<BoxCollider>(shelfObject).size = new Vector3(2, 3, 0.5f);
            Kit.Set(Kit.Add<BookshelfInteraction>(shelfObject), "_Bookshelf", shelf, "_CameraFov", 40f);
            shelfObject.SetActive(true);
        }

        static Bookshelf BuildBookshelfPanel(AudioSource ambience)
        {
            Canvas canvas = Kit.Canvas("BookshelfCanvas", null, false);
            GameObject panel = Kit.UI("BookshelfPanel", canvas.transform);
            // The panel fades through its CanvasGroup over 0.5 s. At alpha 0 it is neither listed
            // by `screen` nor hit by touches.
            Kit.PanelAnimation(panel, 0.5f);
            Bookshelf shelf = Kit.Add<Bookshelf>(panel);
            Transform p = panel.transform;

            Kit.Text("BookshelfTitle", p, "Stories");
            ScrollRect scroll = Kit.Add<ScrollRect>(Kit.UI("StoryList", p));
            scroll.content = (RectTransform)Kit.UI("StoryListContent", scroll.transform).transform;
            shelf._PreviewScroll = scroll;
            shelf._PreviewPrefab = BuildPreviewPrefab();
            shelf._Details = BuildDetails(p, ambience);

            GameObject warning = Kit.UI("WarningInfo", p, false);
            Kit.Text("WarningText", warning.transform, "Some chapters of this story speak of hard things. Listen when you feel ready.");
            // The OK button has only a persistent listener, which calls warning.SetActive(false)
            // and so closes the warning.
            UnityEventTools.AddBoolPersistentListener(Kit.Button("WarningOk", warning.transform, "OK", null).onClick, warning.SetActive, false);
            shelf._WarningInfo = warning;

            Kit.Button("BookshelfBack", p, "Back", shelf.Back);

            List<StoryResources> resources = new List<StoryResources>();
            // One resource entry is made for each key in StoryDAO.Stories, so
            // ApplicationManager.Instance must already exist when the cave is built.
            foreach (string story in ApplicationManager.Instance.StoryDAO.Stories.Keys)
            {
                StoryResources r = new StoryResources { Story = story };
                // The fields are set on one boxed copy and read back from it. If StoryResources is
                // a value type, setting them through r would change only a throwaway copy.
                object boxed = r;
                foreach (StoryChapter chapter in Enum.GetValues(typeof(StoryChapter)))
                    Kit.Set(boxed, chapter.ToString(), Kit.Clip(story + " " + chapter, 20f + 5f * (int)chapter));
                resources.Add((StoryResources)boxed);
            }
            shelf._Resources = resources.ToArray();

            canvas.gameObject.SetActive(true);
            return shelf;
        }

        // A story's tile: its button's label is the story's name; badges new, favourite, warning.
        static StoryPreview BuildPreviewPrefab()
        {
            GameObject root = EngineHost.CreatePrefab("StoryPreview");
            root.AddComponent<RectTransform>();
            Transform t = root.transform;
            Text name = Kit.Text("PreviewName", t);
            Text hook = Kit.Text("PreviewHook", t);
            GameObject isNew = Kit.Text("PreviewNew", t, "new").gameObject;
            GameObject fav = Kit.Text("PreviewFavourite", t, "favourite").gameObject;
            GameObject warn = Kit.Text("PreviewWarning", t, "content warning").gameObject;
            Image picture = Kit.Image("PreviewPicture", t);
            // The root has no Text, so the first Text found under it is PreviewName. That is the
            // label Host.Click matches when these tiles share a name.
            Button button = root.AddComponent<Button>();
            button.targetGraphic = root.AddComponent<Image>();
            StoryPreview preview = root.AddComponent<StoryPreview>();
            preview._NameText = name;
            preview._HookText = hook;
            preview._New = isNew;
            preview._Favourite = fav;
            preview._WarningIcon = warn;
            preview._Picture = picture;
            return preview;
        }

        static StoryDetails BuildDetails(Transform parent, AudioSource ambience)
        {
            // The details start inactive and stay hidden until something activates them.
            GameObject go = Kit.UI("StoryDetails", parent, false);
            StoryDetails details = Kit.Add<StoryDetails>(go);
            Transform t = go.transform;
            details._NameText = Kit.Text("StoryName", t);
            details._AgeText = Kit.Text("StoryAge", t);
            details._SuperpowerText = Kit.Text("StorySuperpower", t);
            details._PersonText = Kit.Text("StoryPerson", t);
            details._ItemText = Kit.Text("StoryItem", t);
            details._HookText = Kit.Text("StoryHook", t);
            details._Picture = Kit.Image("StoryPicture", t);
            details._FavouriteOnButton = Kit.Button("FavouriteOn", t, "Favourite: on", details.ToggleFavourite).gameObject;
            details._FavouriteOffButton = Kit.Button("FavouriteOff", t, "Favourite: off", details.ToggleFavourite).gameObject;

            GameObject chapters = Kit.UI("Chapters", t);
            details._PlayersParent = chapters;
            // There is one row per chapter. Every name ends with the chapter's name, so each Play
            // and Pause button can be clicked on its own, for example "click Play" plus the
            // chapter.
            foreach (StoryChapter chapter in Enum.GetValues(typeof(StoryChapter)))
            {
                string c = chapter.ToString();
                GameObject row = Kit.UI("Chapter" + c, chapters.transform);
                StoryAudioPlayer player = Kit.Add<StoryAudioPlayer>(row);
                Transform r = row.transform;
                Kit.Text("ChapterTitle" + c, r, c);
                // The cave's ambience source is the only entry in each chapter player's _DuckList.
                Kit.Set(player,
                    "_PlayButton", Kit.Button("Play" + c, r, "Play", player.Play).gameObject,
                    "_PauseButton", Kit.Button("Pause" + c, r, "Pause", player.Pause).gameObject,
                    "_New", Kit.Text("New" + c, r, "new").gameObject,
                    "_WarningIcon", Kit.Text("Warning" + c, r, "content warning").gameObject,
                    "_ProgressBar", Kit.Slider("Progress" + c, r),
                    "_Chapter", chapter,
                    "_DuckList", new List<AudioSource> { ambience });
            }
            return details;
        }
    }
}
