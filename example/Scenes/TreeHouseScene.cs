/*
 * The tree house scene: its HUD with the exit button back to the island.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the tree house scene in code: a camera aimed at a tree house with a box collider, and
    /// a canvas with a title and an Exit button that calls the tree house GameHud's exit handler.
    /// </summary>
    public static class TreeHouseScene
    {
        public static void Build()
        {
            Kit.MainCamera(new Vector3(0, 2, -4), new Vector3(0, 1.5f, 0));
            Kit.Obj("TreeHouse", null, new Vector3(0, 1.5f, 0)).AddComponent<BoxCollider>();
            Canvas canvas = Kit.Canvas("TreeHouseCanvas", null, false);
            EvnoVia.TreeHouse.GameHud hud = Kit.Add<EvnoVia.TreeHouse.GameHud>(canvas.gameObject);
            Kit.Text("TreeHouseTitle", canvas.transform, "The Tree House");
            Kit.Button("Exit", canvas.transform, "Exit", hud.OnExitButton_Click);
            // Switched on once the HUD and its button exist.
            canvas.gameObject.SetActive(true);
        }
    }
}
