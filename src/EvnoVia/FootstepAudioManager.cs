/*
 * Plays a footstep sound chosen by the surface under the character each time OnFootstepCb fires.
 * Awake turns the inspector list of terrain texture indices into a lookup from index to clip. At
 * each step, the first ground collider reported by the ThirdPersonCharacter picks wood, stone or
 * terrain, and terrain is resolved through the main texture at this object's position. The clip
 * and a random pitch are set on the required AudioSource before it plays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
[RequireComponent(typeof(AudioSource))]
public class FootstepAudioManager : MonoBehaviour
{

	#region Public members.

	[Header("External References")]
	[SerializeField] public ThirdPersonCharacter _thirdPersonCharacter;

	[Header("Parameters")]
	[SerializeField] public List<TerrainTextureInfo> _terrainTextureInfoList = new List<TerrainTextureInfo>();
	[SerializeField] public AudioClip _footstepWoodAudioClip;
	[SerializeField] public AudioClip _footstepStoneAudioClip;
	[SerializeField] public Vector2 _randomPitchRange = Vector2.zero; 

	[Serializable]
	public class TerrainTextureInfo
	{
		public int[] indexArray;
		public AudioClip audioClip;
	}

	#endregion

	#region Internal MonoBehaviour.

	void Awake()
	{
		for (int i = 0; i < _terrainTextureInfoList.Count; ++i)
		{
			for (int j = 0; j < _terrainTextureInfoList[i].indexArray.Length; ++j)
			{
				// SortedDictionary.Add throws on a repeated key, so each texture index may appear
				// in only one entry across the whole list.
				m_texIndexToAudioClip.Add(_terrainTextureInfoList[i].indexArray[j], _terrainTextureInfoList[i].audioClip);
			}
		}
	}

	// This is invoked by UnityEngine.
	void OnFootstepCb()
	{
		if (_thirdPersonCharacter.ActiveGroundColliders.Count > 0)
		{
			var footstepSurface = _thirdPersonCharacter.ActiveGroundColliders[0].gameObject.GetComponent<FootstepSurface>();
			if (footstepSurface != null)
			{
				switch (footstepSurface.FootstepSurfaceType)
				{
					case FootstepSurface.footstep_surface_type.FOOTSTEP_SURFACE_TERRAIN:
						// The indexer throws KeyNotFoundException if the returned texture index
						// was not listed in any entry.
						GetComponent<AudioSource>().clip = m_texIndexToAudioClip[TerrainSurfaceUtils.GetMainTexture(transform.position)];
					break;

					case FootstepSurface.footstep_surface_type.FOOTSTEP_SURFACE_WOOD:
						GetComponent<AudioSource>().clip = _footstepWoodAudioClip;
					break;

					case FootstepSurface.footstep_surface_type.FOOTSTEP_SURFACE_STONE:
						GetComponent<AudioSource>().clip = _footstepStoneAudioClip;
					break;
				}
				// Float Random.Range includes both ends, so a range of (0.9, 1.1) gives any pitch
				// in between.
				GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(_randomPitchRange.x, _randomPitchRange.y);
				GetComponent<AudioSource>().Play();
			}
		}
	}

	SortedDictionary<int, AudioClip> m_texIndexToAudioClip = new SortedDictionary<int, AudioClip>();

	#endregion

} // EvnoVia.FootstepAudioManager
} // namespace EvnoVia
