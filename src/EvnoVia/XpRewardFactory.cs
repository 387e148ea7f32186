/*
 * Spawns XP reward icons on the canvas, each flying to the center of a target rect. Start works
 * out that target once in canvas anchored coordinates, and both Create overloads convert their
 * start point to canvas space before starting the icon. ActiveRewards lists icons still in flight;
 * each icon removes itself when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
    public class XpRewardFactory : Singleton<XpRewardFactory>
    {
        [SerializeField] public RectTransform     _canvasRectTransform;
        [SerializeField] public XpReward          _xpRewardPrefab;
        [SerializeField] public RectTransform     _targetRectTransform;
        [SerializeField] public ParticleSystem    _particleSystem;

        /// <summary>
        /// Each reward is added on Create and removed in its own OnDestroy; WaitForXpReward waits
        /// until this list is empty.
        /// </summary>
        public readonly List<XpReward> ActiveRewards = new List<XpReward>();

        private Vector2 m_targetAnchoredPosition = Vector2.zero;

        /// <summary>
        /// Screen-space overload, which converts the point to canvas space before starting the
        /// icon.
        /// </summary>
        public void Create(int xp, Vector2 screenPosition)
        {
            XpReward reward = GameObject.Instantiate(_xpRewardPrefab);
            reward.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
            reward.Init(xp, GenericUtils.ScreenToCanvasPosition(screenPosition, _canvasRectTransform), m_targetAnchoredPosition, _particleSystem);
            ActiveRewards.Add(reward);
        }

        /// <summary>
        /// World-space overload, used for rewards at in-game objects such as bottles or the player.
        /// </summary>
        public void Create(int xp, Vector3 worldPosition)
        {
            XpReward reward = GameObject.Instantiate(_xpRewardPrefab);
            reward.GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
            reward.Init(xp, GenericUtils.WorldToCanvasPosition(worldPosition, _canvasRectTransform), m_targetAnchoredPosition, _particleSystem);
            ActiveRewards.Add(reward);
        }

        /// <summary>
        /// Rewards created before Start runs fly toward the zero point.
        /// </summary>
        void Start()
        {
            Vector3[]    corners = new Vector3[4];

            // Corners come back as bottom-left, top-left, top-right, bottom-right, in world space.
            _targetRectTransform.GetWorldCorners(corners);

            for (int i = 0; i < corners.Length; i++)
            {
                // Converted as vectors, so the canvas transform's position is not applied.
                corners[i] = _canvasRectTransform.transform.InverseTransformVector(corners[i]);
            }

            // Center is halfway between the x values of corners 0 and 2 and the y values of
            // corners 0 and 1.
            m_targetAnchoredPosition = new Vector2((corners[2].x - corners[0].x) * 0.5f + corners[0].x, (corners[1].y - corners[0].y) * 0.5f + corners[0].y);
            // Shifts by half the canvas size. Example: on a 1920 by 1080 canvas, a center of
            // (1800, 1000) becomes (840, 460).
            m_targetAnchoredPosition = new Vector2(-_canvasRectTransform.rect.width * 0.5f + m_targetAnchoredPosition.x, -_canvasRectTransform.rect.height * 0.5f + m_targetAnchoredPosition.y);
        }
    }
}
