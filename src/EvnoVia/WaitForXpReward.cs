/*
 * Coroutine wait that lasts while any XP reward is still flying or the XP bar is still filling.
 */
using UnityEngine;

namespace EvnoVia
{
    public class WaitForXpReward : CustomYieldInstruction
    {
        public override bool keepWaiting
        {
            get
            {
                return XpRewardFactory.Instance.ActiveRewards.Count > 0 || XpBar.Instance.IsFilling;
            }
        }
    }
}
