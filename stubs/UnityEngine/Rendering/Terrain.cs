// Stand-in for the Unity engine (drawing): Terrain and TerrainData with splat alphamaps that the
// host sets: terrainData.alphamapResolution = n; terrainData.terrainLayers = new TerrainLayer[k];
// terrainData.SetAlphamaps(0, 0, weights[n, n, k]) (weights[y, x, layer], as Unity; without terrainLayers the
// map's k defines the layers).
namespace UnityEngine
{
    public class Terrain : Behaviour
    {
        public TerrainData terrainData;

        // The first enabled terrain active in the scene.
        public static Terrain activeTerrain
        {
            get
            {
                foreach (Terrain t in FindObjectsOfType<Terrain>()) if (t.enabled && t.gameObject.activeInHierarchy) return t;
                return null;
            }
        }
    }

    public class TerrainLayer : Object
    {
    }

    public class TerrainData : Object
    {
        int m_Resolution = 16;
        TerrainLayer[] m_Layers = new TerrainLayer[0];
        float[,,] m_Alpha = new float[16, 16, 0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
        public int alphamapWidth => m_Resolution;
        public int alphamapHeight => m_Resolution;
        public int alphamapResolution { get => m_Resolution; set { m_Resolution = value; Reset(); } }
        public TerrainLayer[] terrainLayers { get => (TerrainLayer[])m_Layers.Clone(); set { m_Layers = (TerrainLayer[])value.Clone(); Reset(); } }
        // A fresh map is all the first layer, as Unity paints a new terrain.
        void Reset()
        {
            m_Alpha = new float[m_Resolution, m_Resolution, m_Layers.Length];
            if (m_Layers.Length > 0) for (int y = 0; y < m_Resolution; y++) for (int x = 0; x < m_Resolution; x++) m_Alpha[y, x, 0] = 1f;
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width < 0 || height < 0 || x + width > m_Resolution || y + height > m_Resolution)
                throw new System.ArgumentException("Invalid argument for GetAlphaMaps");
            var r = new float[height, width, m_Layers.Length];
            for (int j = 0; j < height; j++) for (int i = 0; i < width; i++) for (int l = 0; l < m_Layers.Length; l++) r[j, i, l] = m_Alpha[y + j, x + i, l];
            return r;
        }
        // A terrain without layers takes the map's layer count (the host's shortcut).
        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (m_Layers.Length == 0 && map.GetLength(2) > 0) terrainLayers = new TerrainLayer[map.GetLength(2)];
            if (map.GetLength(2) != m_Layers.Length) throw new System.ArgumentException("Splatmap layers do not match the terrain's layers");
            for (int j = 0; j < map.GetLength(0); j++) for (int i = 0; i < map.GetLength(1); i++)
                for (int l = 0; l < m_Layers.Length; l++) if (y + j < m_Resolution && x + i < m_Resolution) m_Alpha[y + j, x + i, l] = map[j, i, l];
        }
    }
}
