/*
 * Runs a one-time equipment tutorial. If the player owns an item and the profile flag is unset, it
 * sets the flag, selects the first owned item's hero, puts the _firstItem pointer on that item and
 * subscribes to its equip and unequip events. It reads ActiveEqipment in Start, so the inventory
 * must be filled before then. Each handler fires its UnityEvent, moves the pointer, and
 * unsubscribes itself, so it reacts only once.
 */
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;

public class EquipmentTutor : MonoBehaviour
{
    [SerializeField] private GameObject _tutor;
    [SerializeField] private EquipmentInventory _inventory;
    [SerializeField] private CharacterEquipment _equipment;
    [SerializeField] private RectTransform _firstItem;
    [SerializeField] private UnityEvent _equap;
    [SerializeField] private UnityEvent _disEqup;

    private Game.Equipment _current;

    void Start()
    {
        if (_inventory.ActiveEqipment.Count > 0 
            && !GameController.Instance.Profile.HasFlag("Show_equipment_tutor"))
        {
            // The flag is written as soon as the tutorial opens, so leaving it halfway does not
            // bring it back.
            GameController.Instance.Profile.SetFlag("Show_equipment_tutor");
            _current = _inventory.ActiveEqipment.First();
            // The pointer is parented to the item's first child and zeroed there, so it sits on
            // that anchor and moves with it.
            _firstItem.transform.SetParent(_inventory.ActiveEqipment.First().transform.GetChild(0).transform);
            _firstItem.transform.localPosition = Vector3.zero;
            _equipment.SetHero((int)_inventory.ActiveEqipment[0].Hero);
            _current.OnEquip += AddItem;
            _current.OnDIsEquip += Remove;
            _tutor.SetActive(true);
        }
        else
        {
            _tutor.SetActive(false);
        }
    }

    private void AddItem(object sender, Game.Equipment e)
    {
        _equap.Invoke();
        // After equipping, the pointer follows the item to its view; Remove puts it back on the
        // inventory item.
        _firstItem.transform.SetParent(e.View.transform.GetChild(0).transform);
        _firstItem.transform.localPosition = Vector3.zero;

        _current.OnEquip -= AddItem;
    }

    private void Remove(object sender, Game.Equipment e)
    {
        _disEqup.Invoke();
        _firstItem.transform.SetParent(e.transform.GetChild(0).transform);
        _firstItem.transform.localPosition = Vector3.zero;

        _current.OnDIsEquip -= Remove;
    }
}
