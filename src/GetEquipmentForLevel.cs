/*
 * Offers one random piece of equipment as a reward on a level until that level's equipment has
 * been collected. Start picks an item the profile does not own, for one of the listed heroes, and
 * adds its icon as one unit of income to the named state. When that state's interaction starts,
 * ChangePrice takes the icon out again. GetEquipmentBonus then records the chosen bonus and marks
 * the level as collected.
 */
using game;
using Interactable;
using System.Collections.Generic;
using UnityEngine;

public class GetEquipmentForLevel : MonoBehaviour
{
    [SerializeField]
    private List<E_PEOPLE_TYPE> _heroForLevel = new();

    private IPlayerProfile _profile;
    private Sprite _saveResourse;
    private InteractableObject _interactableObject;

    [SerializeField]
    private int _levelNumber;
    [SerializeField]
    private string _changeStateName;
    [SerializeField]
    private EquipmentSettingData _equipmentSettingData;

    private EquipmentBonuses equipment;

    /// <summary>
    /// Fetched from the game controller on first use and cached after that.
    /// </summary>
    private IPlayerProfile Profile => _profile ?? (_profile = GameController.Instance.Profile);    

    private void Awake()
    {
        _interactableObject = GetComponent<InteractableObject>();
    }    

    private void Start()
    {
        // Nothing is offered once this level's equipment has been collected, and equipment keeps
        // its default value in that case.
        if (Profile.isCollectEquipmentForLevel(_levelNumber))
        {
            return;
        }

        EquipmentSetting randomEquipment = GetRandomItemForLevel();
        // With no eligible item left, no icon and no listener are added.
        if (randomEquipment == null)
            return;

        _interactableObject.StatesApi.GetStateByName(_changeStateName).Income.Resources.Add(randomEquipment.Icon, 1);
        _interactableObject.StatesApi.GetStateByName(_changeStateName).Interaction.StartInteraction.AddListener(ChangePrice);

        _saveResourse = randomEquipment.Icon;
        equipment = randomEquipment.Bonus;
    }        

    private EquipmentSetting GetRandomItemForLevel()
    {
        List<EquipmentSetting> list = new();
        foreach (var equip in _equipmentSettingData.EquipmentData)
        {
            // An item is added once for each matching entry in the hero list, so a hero listed
            // twice doubles that item's chance.
            foreach (var hero in _heroForLevel)
            {
                if (equip.HeroType == hero && !Profile.IsHaveEquipment(equip.Bonus))
                {
                    list.Add(equip);
                }
            }
        }

        if (list.Count <= 0)
            return null;

        // The integer Random.Range excludes its upper bound, so every list entry can be picked:
        // with 4 entries it returns 0 to 3.
        return list[Random.Range(0, list.Count)];
    }

    public void ChangePrice()
    {
        _interactableObject.StatesApi.GetStateByName(_changeStateName).Income.Resources.Remove(_saveResourse);
    }

    public void GetEquipmentBonus()
    {
        // Does nothing if no bonus was chosen (None) or the level was already collected, so the
        // bonus is stored at most once per level.
        if (equipment == EquipmentBonuses.None || Profile.isCollectEquipmentForLevel(_levelNumber))
            return;

        Profile.SetEquipmentCollect(equipment);
        Profile.SetCollectEquipmentLevel(_levelNumber);
    }
}
