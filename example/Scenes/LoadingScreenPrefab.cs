/*
 * The LoadingScreen prefab (Resources path prefabs/LoadingScreen): a hidden canvas with a sliding
 * background, a fill bar and a message.
 */
using EvnoVia;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static class LoadingScreenPrefab
    {
        public static GameObject Build()
        {
            GameObject root = EngineHost.CreatePrefab("LoadingScreen");
            Canvas canvas = Kit.Canvas("LoadingCanvas", root.transform);
            Image bg = Kit.Image("LoadingBackground", canvas.transform);
            Image fill = Kit.Image("LoadingBarFill", bg.transform);
            Text text = Kit.Text("LoadingText", bg.transform);
            canvas.gameObject.SetActive(false);
            LoadingScreen screen = Kit.Add<LoadingScreen>(root);
            screen._canvas = canvas;
            screen._bgImage = bg;
            screen._loadingBarFill = fill;
            screen._loadingText = text;
            return root;
        }
    }
}
