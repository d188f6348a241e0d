// Stand-in for the Unity engine's 2D colliders, written from the game's callers: nothing collides; an
// object's collider that is off lets the pointer's raycast pass through it, as a 3D one does.
namespace UnityEngine
{
    public class Collider2D : Collider { }

    public class BoxCollider2D : Collider2D { }
}
