/*
 * Reads the active terrain's splat-map weights under a world position and finds the texture layer
 * with the largest weight. GetTextureMix converts the position to alphamap cell coordinates and
 * copies that one cell's layer weights. GetMainTexture scans them for the maximum.
 */
using UnityEngine;

namespace EvnoVia
{
	public static class TerrainSurfaceUtils
	{
        /// <summary>
        /// Returns the ground material based on the world position.
        /// </summary>
        public static float[] GetTextureMix( Vector3 worldPos )
        {
            // returns an array containing the relative mix of textures
            // on the main terrain at this world position.

            // the number of values in the array will equal the number
            // of textures added to the terrain

            Terrain t = Terrain.activeTerrain;

            // Requires an active terrain in the scene.
            TerrainData tData = t.terrainData;
            // calculate position on the terrain

            // get the position of the terrain gameobject
            Vector3 terrainPos = t.transform.position;

            // calculate the position relative to the terrain
            worldPos.x -= terrainPos.x;
            worldPos.z -= terrainPos.z;

            // calculate which splat pt the player is over
            int mapX = (int)((worldPos.x / tData.size.x) * tData.alphamapWidth);
            // For a terrain at x 0 that is 500 wide with a 512-wide alphamap, world x 250 gives
            // cell 256. The cast truncates toward zero.
            int mapZ = (int)((worldPos.z / tData.size.z) * tData.alphamapHeight);

            // get the splat data for this pt position
            float[,,] splatMapData = tData.GetAlphamaps(mapX, mapZ, 1, 1);

            // collect all our texture strenghts into an array
            float[] cellMix = new float[splatMapData.GetUpperBound(2) + 1];

            // The third dimension of the 1x1 read holds one weight per layer.
            for ( int i = 0; i < cellMix.Length; ++i )
            {
                cellMix[i] = splatMapData[0, 0, i];
            }

            return cellMix;
        }

        public static int GetMainTexture(Vector3 worldPos) {
            float[] mix = GetTextureMix( worldPos );

            // Starting at 0 means ties keep the lower index, and index 0 is returned when every
            // weight is 0.
            float maxMix = 0;
            int maxIndex = 0;

            // cycle through to find the strongest texture

            for (int h = 0; h < mix.Length; h++) {
                if (mix[h] > maxMix) {
                    maxIndex = h;
                    maxMix = mix[h];
                }
            }

            return maxIndex;
        }
	}
}
