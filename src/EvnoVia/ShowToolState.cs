using UnityEngine;

namespace EvnoVia
{
// This is invoked from Unity editor.
public class ShowToolState : StateMachineBehaviour
{
	[SerializeField] public ItemType _Tool;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<CharacterLookup>.Instance.Player.ShowTool(_Tool);
    }
}
} // namespace EvnoVia
