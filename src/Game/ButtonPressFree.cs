/*
 * When the matching equipment is active, finds interactables named button (not tagged) and
 * replaces each one's activate price with a new default ResourceList.
 */
using UnityEngine;

namespace game
{
	[CreateAssetMenu(menuName = "EquipmentBonus/John/ButtonPress", fileName = "ButtonPressFree")]
	public class ButtonPressFree : EquipmentBonus
	{
		public override void ApplyBonuses(IPlayerProfile Profile)
		{
			if (Profile.isEquipmentActive(EquipmentBonuses.PRESS_BUTTON_FREE))
			{
				foreach (var button in CLevelController.Instance.QueryInteractableObjectsByName("button"))
					button.StatesApi.GetStateByName("activate").Price.Resources = new ResourceList();
			}
		}
	}
}
