/*
 * Creates one equipment view under this object for each entry of the setting data and gives every
 * view the same bubble. A view is shown only if the profile owns its bonus. CurrentEquipment lists
 * every view created, and ActiveEqipment lists the owned ones in the same order.
 */
using System.Collections.Generic;
using game;
using UnityEngine;

public class EquipmentInventory : MonoBehaviour
{
    public List<Game.Equipment> CurrentEquipment => _currentEquipment;

    [SerializeField] private EquipmentSettingData EquipmentViewData;
    [SerializeField] private Game.Equipment _equipmentPrefab;
    [SerializeField] private EquipmentBubble _bubble;

    private readonly List<Game.Equipment> _currentEquipment = new List<Game.Equipment>();

    /// <summary>
    /// InitInventory appends here without clearing, so a second call adds each owned item again.
    /// </summary>
    public List<Game.Equipment> ActiveEqipment;

    public void InitInventory()
    {
        foreach (EquipmentSetting item in EquipmentViewData.EquipmentData)
        {
            Game.Equipment equipment = Instantiate(_equipmentPrefab, Vector3.zero, Quaternion.identity, transform);
            equipment.Init(item, _bubble);
            equipment.gameObject.SetActive(GameController.Instance.Profile.IsHaveEquipment(equipment.Bonus));
            _currentEquipment.Add(equipment);
            if (GameController.Instance.Profile.IsHaveEquipment(equipment.Bonus))
            {
                ActiveEqipment.Add(equipment);
            }

        }
    }
}
