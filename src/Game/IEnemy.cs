/*
 * What every enemy exposes: its configuration and its character controller.
 */
namespace game
{
	public interface IEnemy
	{
		EnemyConfig Config { get; }

		CharacterController CharacterController { get; }
	}
}
