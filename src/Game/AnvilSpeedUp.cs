/*
 * When the matching equipment is active, divides the forge work time of each Anvil-tagged
 * interactable by a serialized factor.
 */
using UnityEngine;

namespace game
{
	[CreateAssetMenu(menuName = "EquipmentBonus/Gremlin/AnvilSpeedUp", fileName = "AnvilSpeedUp")]
	public class AnvilSpeedUp : EquipmentBonus
	{
		/// <summary>
		/// This is the divisor: the default 2 turns a work time of 8 into 4.
		/// </summary>
		[SerializeField] private float _mod = 2;
		public override void ApplyBonuses(IPlayerProfile Profile)
		{
			if (Profile.isEquipmentActive(EquipmentBonuses.ANVIL_SPEED_UP))
			{
				foreach (var anvil in CLevelController.Instance.QueryInteractableObjectsByTag("Anvil"))
					anvil.StatesApi.GetStateByName("forge").WorkTime /= _mod;
			}
		}
	}
}
