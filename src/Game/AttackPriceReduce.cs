using System.Linq;
using UnityEngine;

namespace game
{
	[CreateAssetMenu(menuName = "EquipmentBonus/John/AttackPriceReduce", fileName = "AttackPriceReduce")]
	public class AttackPriceReduce : EquipmentBonus
	{
		public override void ApplyBonuses(IPlayerProfile Profile)
		{
			if (Profile.isEquipmentActive(EquipmentBonuses.ATTACK_PRICE_REDUCE))
			{
				// Only spawners whose enemy needs a hero worker are affected. The change is made
				// on the prefab's config, not on a spawned instance, once for a prefab that
				// several spawners share.
				var spawnerList = Object.FindObjectsOfType<EnemySpawnPoint>().Where
				(
					point => point.EnemyPrefab.GetComponent<CEnemy>().RequiredWorkerType == E_PEOPLE_TYPE.E_HERO
				).GroupBy(point => point.EnemyPrefab).Select(group => group.First());
				foreach (var spawner in spawnerList)
				{
					CEnemy enemy = spawner.EnemyPrefab.GetComponent<CEnemy>();
					// Lowers each of the four resources by 10. The loop below then clamps any
					// negative value to 0, so a price of 5 becomes 0 and a price of 25 becomes 15.
					enemy.Config.SetTargetPrice += new ResourceList(-10, -10, -10, -10);
					ResourceList rl = new ResourceList();
					foreach (var i in enemy.Config.SetTargetPrice)
					{
						rl[i.Key] = i.Value;
						if (i.Value < 0)
						{
							rl[i.Key] = 0;
						}
					}
					enemy.Config.SetTargetPrice = rl;
				}
			}
		}
	}
}
