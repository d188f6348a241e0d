// Stand-in for the Unity engine's animator state behaviours, written from the game's callers: a behaviour
// put on a state of an animator (EngineHost.AddStateBehaviour) hears when the animator enters that state.
namespace UnityEngine
{
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Nothing is animated: the state's timing is not kept.
    public struct AnimatorStateInfo { }
}
