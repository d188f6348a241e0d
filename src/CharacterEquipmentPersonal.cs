/*
 * Holds one character's serialized people type and the equipment slots that belong to that
 * character.
 */
using Game;
using System.Collections.Generic;
using UnityEngine;

public class CharacterEquipmentPersonal : MonoBehaviour
{
    [SerializeField]
    private game.E_PEOPLE_TYPE _hero;

    [SerializeField]
    private List<EquipmentHolder> _holders;

    public game.E_PEOPLE_TYPE Hero => _hero;
    public List<EquipmentHolder> Holders => _holders;
}
