namespace game
{
	public interface IEnemy
	{
		EnemyConfig Config { get; }
	}
}
