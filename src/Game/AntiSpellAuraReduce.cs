/*
 * When the matching equipment is active, shortens the cycle of every object tagged
 * SilenceAltarCast that is in the scene.
 */
using UnityEngine;

namespace game
{
	[CreateAssetMenu(menuName = "EquipmentBonus/Mary/AntiSpellAuraReduce", fileName = "AntiSpellAuraReduce")]
	public class AntiSpellAuraReduce : EquipmentBonus
	{
		public override void ApplyBonuses(IPlayerProfile Profile)
		{
			if(Profile.isEquipmentActive(EquipmentBonuses.ANTI_SPELL_AURA_REDUCE))
			{
				GameObject[] spells = GameObject.FindGameObjectsWithTag("SilenceAltarCast");
				foreach (GameObject spell in spells)
				{
					// This subtracts rather than scales, so a cycle of 30 becomes 20.
					spell.GetComponent<SpellCycle>().CycleLength -= 10;
				}
			}
		}
	}
}
