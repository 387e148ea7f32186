using UnityEngine;

namespace EvnoVia
{
// This is invoked from Unity editor.
public class HideToolState : StateMachineBehaviour
{
	[SerializeField] public ItemType _Tool;
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<CharacterLookup>.Instance.Player.HideTool(_Tool);
    }
}
} // namespace EvnoVia
