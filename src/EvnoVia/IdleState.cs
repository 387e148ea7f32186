/*
 * Near the end of each idle clip, and outside transitions and conversations, fires a random idle
 * trigger such as Idle_005.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EvnoVia
{
// This is invoked from Unity editor.	
public class IdleState : StateMachineBehaviour
{
	[SerializeField] public List<int> _skipIdleAnimIndex = new List<int>();

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!animator.IsInTransition(layerIndex) && stateInfo.normalizedTime >= 0.9F && !animator.GetBool("isTalking"))
		{	
			int index = -1;
			do
			{
				// Integer Random.Range excludes 8, giving 2 to 7; the skip list must leave one of
				// these free or this loop never ends.
				index = Random.Range(2, 8);
			}
			while (_skipIdleAnimIndex.Contains(index));
			animator.SetTrigger("Idle_00" + index);
		}
	}
}
} // namespace EvnoVia
