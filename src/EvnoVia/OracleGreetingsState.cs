using UnityEngine;

namespace EvnoVia
{
// This is invoked from Unity editor.
public class OracleGreetingsState : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Singleton<CharacterLookup>.Instance.Guide.OnAnimatorStateExitCb();
    }
}
} // namespace EvnoVia
