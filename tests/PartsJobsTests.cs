// Jobs 35-38: camera filters, motion paths, UI parts and library calls offered to callers.
using System;
using System.Collections.Generic;
using System.Linq;
using EvnoVia;
using EventUtils;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class PartsJobsTests : World
    {
        /// <summary>
        /// Adds the effect to the camera's object and assigns its shader by name before the first
        /// frame runs.
        /// </summary>
        static T Filter<T>(Camera camera, string shader) where T : ImageEffectBase
        {
            var effect = camera.gameObject.AddComponent<T>();
            effect.shader = Shader.Find(shader);
            return effect;
        }

        [Fact]
        public void Job35_CameraFiltersSetTheirValuesAndBlit()
        {
            var camera = Kit.MainCamera(Vector3.zero, Vector3.forward);
            var gray = Filter<GrayscaleEffect>(camera, "Hidden/Grayscale");
            gray.rampOffset = 0.25f;
            var ramp = gray.textureRamp = new Texture2D(4, 1);
            Filter<ColorCorrectionEffect>(camera, "Hidden/Ramp").textureRamp = ramp;
            Filter<SepiaToneEffect>(camera, "Hidden/Sepia");
            Filter<TwirlEffect>(camera, "Hidden/Twirl");
            Filter<VortexEffect>(camera, "Hidden/Vortex");
            // A second sepia effect gets a shader marked unsupported. After one step it has
            // disabled itself and is left out of the blits.
            var broken = Filter<SepiaToneEffect>(camera, "Hidden/Broken");
            broken.shader.isSupported = false;
            EngineHost.Step(1);
            Assert.False(broken.enabled);
            // Graphics.Blits records each blit with its material in component order: grayscale,
            // ramp, sepia, twirl, vortex.
            var materials = Graphics.Blits.Select(b => b.mat).ToArray();
            Assert.Equal(new[] { "Hidden/Grayscale", "Hidden/Ramp", "Hidden/Sepia", "Hidden/Twirl", "Hidden/Vortex" }, materials.Select(m => m.shader.name));
            // Grayscale passes its offset and ramp texture to _RampOffset and _RampTex, and the
            // colour-correction effect passes the same ramp to _RampTex.
            Assert.Equal((0.25f, ramp), (materials[0].GetFloat("_RampOffset"), materials[0].GetTexture("_RampTex")));
            Assert.Equal(ramp, materials[1].GetTexture("_RampTex"));
            // The twirl angle of 50 degrees reaches the shader in radians, about 0.8727.
            Assert.Equal(50f * Mathf.Deg2Rad, materials[3].GetFloat("_Angle"), 4);
            // The vortex centre (0.5, 0.5) and radius (0.4, 0.4) reach the shader packed into one
            // vector.
            Assert.Equal(new Vector4(0.5f, 0.5f, 0.4f, 0.4f), materials[4].GetVector("_CenterRadius"));
            // Disabling the effect destroys its material, so Unity's null check on it is false.
            // Re-enabling builds a new material for the next blit.
            gray.enabled = false;
            Assert.False(materials[0]);
            gray.enabled = true;
            EngineHost.Step(1);
            Assert.True(Graphics.Blits.Last(b => b.mat.shader.name == "Hidden/Grayscale").mat);
            // With image effects unsupported, an effect added afterwards disables itself on its
            // first step.
            SystemInfo.supportsImageEffects = false;
            var late = Filter<TwirlEffect>(camera, "Hidden/Twirl");
            EngineHost.Step(1);
            Assert.False(late.enabled);
        }

        [Fact]
        public void Job36_MotionPathsAreFollowedOnceOrInALoop()
        {
            var path = Kit.Add<MotionPath>("Path", null);
            path.controlPoints = new[] { Vector3.zero, new Vector3(10, 0, 0) };
            // Followers start inactive so that path, start, speed and loop are all set before the
            // component first runs.
            FollowMotionPath Follower(string name, float start, float speed, bool loop)
            {
                var f = Kit.Add<FollowMotionPath>(name, null, false);
                f.motionPath = path;
                f.startPosition = start;
                f.speed = speed;
                f.loop = loop;
                f.gameObject.SetActive(true);
                return f;
            }
            // The once follower moves at 5 units per second along the 10-unit path from 0, so it
            // reaches the end at 2 s. By 2.5 s it has stopped at x = 10, facing +x, and disabled
            // itself.
            var once = Follower("Once", 0f, 5f, false);
            // The looping follower starts halfway, at x = 5, and runs backward at 5 units per
            // second. After 2.5 s, 5 − 12.5 = −7.5 wraps to about 2.5, and it faces −x.
            var looping = Follower("Looping", 0.5f, -5f, true);
            EngineHost.RunFor(2.5f);
            Assert.False(once.enabled);
            Assert.Equal(10f, once.transform.position.x, 3);
            Assert.True((once.transform.forward - Vector3.right).magnitude < 1e-4f);
            Assert.True(looping.enabled);
            Assert.InRange(looping.transform.position.x, 2.2f, 2.8f);
            Assert.True((looping.transform.forward - Vector3.left).magnitude < 1e-4f);
        }

        static Transform Ui(string name, Transform parent, float width, float height)
        {
            var go = Kit.UI(name, parent);
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            return go.transform;
        }

        [Fact]
        public void Job37_UiPartsFollowTouchesScreensAndKeys()
        {
            Kit.Add<EventSystem>("EventSystem", null);
            var canvas = Kit.Canvas("Canvas", null, false).transform;
            ((RectTransform)canvas).sizeDelta = new Vector2(1280, 720);
            // A 400-wide snap view shows 1600 units of content holding four 400-wide items.
            var view = Ui("Snap", canvas, 400, 100).gameObject;
            view.SetActive(false);
            view.AddComponent<Image>();
            var snap = view.AddComponent<SnapScrollRect>();
            snap.content = (RectTransform)Ui("Items", view.transform, 1600, 100);
            for (var i = 0; i < 4; i++) Ui("Item" + i, snap.content, 400, 100);
            var field = Kit.Input("Field", canvas);
            ((RectTransform)field.transform).anchoredPosition = new Vector2(0, 200);
            var selector = Kit.Button("Selector", canvas, "Select", null);
            ((RectTransform)selector.transform).anchoredPosition = new Vector2(0, -200);
            selector.gameObject.AddComponent<SelectInput>().text = field;
            var link = Kit.UI("Link", canvas).AddComponent<TextLinkButton>();
            link.Url = "https://example.org/help";
            var fitter = Kit.UI("Fitter", canvas).AddComponent<ScreenAspectRatioFitter>();
            var reset = Kit.UI("Page", canvas, false).AddComponent<ResetVerticalScrollBar>();
            reset._scrollRectContentTranform = (RectTransform)Ui("PageContent", canvas, 100, 900);
            reset._scrollRectContentTranform.anchoredPosition = new Vector2(30, 400);
            var blocker = Kit.UI("Blocker", canvas).AddComponent<NonDrawingGraphic>();
            blocker.rectTransform.anchoredPosition = new Vector2(500, 300);
            view.SetActive(true);
            canvas.gameObject.SetActive(true);
            EngineHost.Step(2);
            // After two steps the view sits at 0.125. A 240-pixel drag to the left then moves it
            // by one item's share of 0.25, to 0.375, making item 1 the nearest.
            Assert.Equal(0.125f, snap.horizontalNormalizedPosition);
            Run("drag 640 360 400 360 0.5", "wait 2");
            Assert.Equal(1, snap.NearestItem);
            Assert.Equal(0.375f, snap.horizontalNormalizedPosition, 4);
            // The selector sits 200 below the centre of the 720-high canvas, at screen y 160.
            // Touching it selects the input field through SelectInput.
            Run("touch 640 160");
            Assert.Equal(field.gameObject, EventSystem.current.currentSelectedGameObject);
            // Invoking the link button opens its Url.
            link.onClick.Invoke();
            Assert.Contains("OpenURL: https://example.org/help", Out);
            EngineHost.ScreenSize(1920, 1080);
            EngineHost.Step(1);
            // After the screen changes to 1920×1080, the fitter's aspect ratio follows within one
            // step.
            Assert.Equal(1920f / 1080f, fitter.aspectRatio, 4);
            // Activating the page resets the content's y to 0 while keeping its x.
            reset.gameObject.SetActive(true);
            Assert.Equal(new Vector2(30, 0), reset._scrollRectContentTranform.anchoredPosition);
            // A pressed Escape is reported as down. Once consumed, its release is not reported,
            // while the next press is reported on release after two steps.
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(1);
            Assert.True(EscapeKeyHandler.HandleEscapeKeyDown());
            EscapeKeyHandler.HandleEscapeKeyDownConsumed();
            EngineHost.Step(1);
            Assert.False(EscapeKeyHandler.HandleEscapeKeyUp());
            EngineHost.KeyDown(KeyCode.Escape);
            EngineHost.Step(2);
            Assert.True(EscapeKeyHandler.HandleEscapeKeyUp());
            // The blocker sits at anchored (500, 300) from the centre of the 1280×720 canvas,
            // which is screen (1140, 660). A non-drawing graphic still counts as UI there.
            Assert.True(TouchInput.IsOverUI(new Vector2(1140, 660)));
        }

        /// <summary>
        /// Supplies instance methods whose target objects can be destroyed.
        /// </summary>
        class Listener : MonoBehaviour { public void Ping() { } }

        [Fact]
        public void Job38_LibraryCallsOfferedToCallers()
        {
            // Encrypting an empty string throws ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => Utils.AesCryptoUtils.EncryptStringToBytes_Aes(""));
            // Condition returns quietly when the check holds and throws AssertionException with
            // the given message when it fails.
            Utils.Assert.Condition(() => true, "fine");
            Assert.Equal("broken", Assert.Throws<Utils.AssertionException>(() => Utils.Assert.Condition(() => false, "broken")).Message);

            var root = Kit.Obj("Root");
            var child = Kit.Obj("Child", root.transform);
            // The path is each ancestor's name after a dot, from the root down.
            Assert.Equal(".Root.Child", GenericUtils.GetGameObjectPath(child));
            Kit.MainCamera(Vector3.zero, Vector3.forward);
            var canvas = (RectTransform)Kit.UI("Canvas").transform;
            canvas.sizeDelta = new Vector2(800, 600);
            // Canvas positions are measured from the canvas centre. Viewport (1, 0) is the
            // bottom-right corner, (400, −300). Screen (640, 720) on a 1280×720 screen is the top
            // middle, (0, 300). A point straight ahead of the camera maps to (0, 0).
            Assert.Equal(new Vector2(400, -300), GenericUtils.ViewportToCanvasPosition(new Vector2(1, 0), canvas));
            Assert.Equal(new Vector2(0, 300), GenericUtils.ScreenToCanvasPosition(new Vector3(640, 720), canvas));
            Assert.Equal(Vector2.zero, GenericUtils.WorldToCanvasPosition(new Vector3(0, 0, 5), canvas));
            // Enum names are matched regardless of case, and an unknown name throws
            // ArgumentException.
            Assert.Equal(ItemType.FishingRod, GenericUtils.ParseEnum<ItemType>("fishingrod"));
            Assert.Throws<ArgumentException>(() => GenericUtils.ParseEnum<ItemType>("Spoon"));

            // Turning from right to up is counterclockwise, from up to right is clockwise, and
            // parallel vectors have no direction.
            Assert.Equal(AlgebraUtils.rot_dir_type.ROT_DIR_CCW, AlgebraUtils.FindRotDir(Vector2.right, Vector2.up));
            Assert.Equal(AlgebraUtils.rot_dir_type.ROT_DIR_CW, AlgebraUtils.FindRotDir(Vector2.up, Vector2.right));
            Assert.Equal(AlgebraUtils.rot_dir_type.ROT_DIR_NONE, AlgebraUtils.FindRotDir(Vector2.right, Vector2.right * 2));

            // The 20×20 terrain starts at (−10, −10), so each of the 4×4 alphamap cells covers 5
            // units; the weights are indexed [z, x, layer].
            var terrain = Kit.Obj("Terrain", null, new Vector3(-10, 0, -10)).AddComponent<Terrain>();
            terrain.terrainData = new TerrainData { alphamapResolution = 4, size = new Vector3(20, 5, 20), terrainLayers = new TerrainLayer[3] };
            var weights = new float[4, 4, 3];
            // Columns with x < 2 use layer 0; the other columns use layer 1 for z < 2 and layer 2
            // above. Cell (3, 3) is the exception, mixed 0.4 / 0.6.
            for (var z = 0; z < 4; z++) for (var x = 0; x < 4; x++) weights[z, x, x < 2 ? 0 : z < 2 ? 1 : 2] = 1f;
            weights[3, 3, 1] = 0.4f;
            weights[3, 3, 2] = 0.6f;
            terrain.terrainData.SetAlphamaps(0, 0, weights);
            // (−8, 8) is local (2, 18), cell x 0, z 3, giving layer 0. (8, −8) is cell x 3, z 0,
            // giving layer 1. (8, 8) is the mixed cell, where the larger weight picks layer 2.
            Assert.Equal(0, TerrainSurfaceUtils.GetMainTexture(new Vector3(-8, 0, 8)));
            Assert.Equal(1, TerrainSurfaceUtils.GetMainTexture(new Vector3(8, 0, -8)));
            Assert.Equal(2, TerrainSurfaceUtils.GetMainTexture(new Vector3(8, 0, 8)));
            Assert.Equal(new[] { 0f, 0.4f, 0.6f }, TerrainSurfaceUtils.GetTextureMix(new Vector3(8, 0, 8)));

            // GetNullTargets returns only the handler whose target object was destroyed, not the
            // live one or the target-less lambda.
            Listener alive = Kit.Add<Listener>("Alive", null), gone = Kit.Add<Listener>("Gone", null);
            Action handlers = alive.Ping;
            handlers += gone.Ping;
            handlers += () => { };
            UnityEngine.Object.DestroyImmediate(gone.gameObject);
            Assert.Equal(new Action[] { gone.Ping }, handlers.GetNullTargets());

            // Listeners are kept per message name and argument types. A removed listener is not
            // called again, and the same name with int, string, int arguments reaches no listener.
            var heard = new List<string>();
            Callback<int, string, bool> first = (n, w, b) => heard.Add("first " + w);
            Messenger<int, string, bool>.AddListener("Job38", first);
            Messenger<int, string, bool>.AddListener("Job38", (n, w, b) => heard.Add("second " + n + w + b));
            Messenger<int, string, bool>.Invoke("Job38", 1, "a", true);
            Messenger<int, string, bool>.RemoveListener("Job38", first);
            Messenger<int, string, bool>.Invoke("Job38", 2, "b", false);
            Messenger<int, string, int>.Invoke("Job38", 3, "c", 0);
            Assert.Equal(new[] { "first a", "second 1aTrue", "second 2bFalse" }, heard);

            var rendererGo = Kit.Obj("Mesh", null, false);
            var original = new Material(Shader.Find("Standard"));
            rendererGo.AddComponent<MeshRenderer>().materials = new[] { original };
            // Swapping in a glow material and then resetting must bring back the exact original
            // material instance.
            var backup = rendererGo.AddComponent<MaterialBackup>();
            rendererGo.SetActive(true);
            backup.SetMaterials(new[] { new Material(Shader.Find("Glow")) });
            Assert.Equal("Glow", rendererGo.GetComponent<MeshRenderer>().materials[0].shader.name);
            backup.ResetMaterials();
            Assert.Equal(original, rendererGo.GetComponent<MeshRenderer>().materials[0]);

            var vfx = Kit.Vfx(null);
            var parent = Kit.Obj("Parent");
            // CreateVfx spawns the smoke effect under the given parent at the given world
            // position, already playing.
            VfxFactory.CreateVfx(VfxFactory.vfx_id_type.VFX_ID_SMOKE_PUFFS_ALT, new Vector3(1, 2, 3), parent.transform);
            var made = parent.GetComponentInChildren<ParticleSystem>();
            Assert.True(made.isPlaying);
            Assert.Equal(new Vector3(1, 2, 3), made.transform.position);
        }
    }
}
