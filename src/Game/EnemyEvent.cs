/*
 * Typed UnityEvent that passes the affected IEnemy to its listeners.
 */
using UnityEngine.Events;

namespace game
{
	public class EnemyEvent : UnityEvent<IEnemy>
	{
	}
}
