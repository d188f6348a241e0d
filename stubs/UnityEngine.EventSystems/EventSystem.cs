// Stand-in for UnityEngine.EventSystems, written from the game's callers: the EventSystem component that
// the game switches off and on with the focus.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour { }
}
