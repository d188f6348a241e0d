/*
 * When the matching equipment is active, halves the break work time of each interactable tagged
 * BigGremlinDestroy, so 6 becomes 3.
 */
using UnityEngine;

namespace game
{
	[CreateAssetMenu(menuName = "EquipmentBonus/Gremlin/BigGremlinDestroyStone", fileName = "BigGremlinDestroyStone")]
	public class BigGremlinDestroyStone : EquipmentBonus
	{
		public override void ApplyBonuses(IPlayerProfile Profile)
		{
			if (Profile.isEquipmentActive(EquipmentBonuses.BIG_GREMLIN_DESTROY_STONE))
			{
				foreach (var rock in CLevelController.Instance.QueryInteractableObjectsByTag("BigGremlinDestroy"))
					rock.StatesApi.GetStateByName("break").WorkTime /= 2;
			}
		}
	}
}
