/*
 * Sets up the equipment scene. Awake initialises the inventory, selects the first character and
 * builds one holder panel per character. Each panel gets that character's matching inventory
 * items, wires item clicks to the slots and equips items the profile marks active. After that,
 * OnCharacterChange shows the holder at the index it receives. Holders are added in the same order
 * as the characters list, so that index selects the same character in both.
 */
using game;
using Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EquipmentSceneController : MonoBehaviour
{
    [SerializeField]
    private CharacterEquipment _characterEquipment;
    [SerializeField]
    private EquipmentInventory _equipmentInventory;
    [SerializeField]
    private RectTransform _characterHolder;
    [SerializeField]
    private Transform _empthyCell;

    private List<RectTransform> _characterHolders = new();
    private int _currentHolder;

    private void Awake()
    {
        // The inventory goes first so CurrentEquipment is filled before InitScene filters it.
        _equipmentInventory.InitInventory();
        _characterEquipment.Init();
        InitScene();
        // Called directly because the event subscription in OnEnable is not yet in place for the
        // initial selection.
        SetHero(this, 0);
    }

    private void OnEnable()
    {
        _characterEquipment.OnCharacterChange += SetHero;
    }

    private void OnDisable()
    {
        _characterEquipment.OnCharacterChange -= SetHero;
    }

    public void ReturnMap()
    {
        SceneManager.LoadScene("MapScene");
    }

    public void SetHero(object sender, int i)
    {
        // Hides the holder shown before and shows the one at index i; i must be a valid index into
        // the holder list.
        _characterHolders[_currentHolder].gameObject.SetActive(false);
        _currentHolder = i;
        _characterHolders[_currentHolder].gameObject.SetActive(true);
    }

    public void InitScene()
    {
        foreach (CharacterEquipmentPersonal character in _characterEquipment.Characters)
        {
            RectTransform holder = Instantiate(_characterHolder, Vector3.zero, Quaternion.identity, _equipmentInventory.transform);
            holder.name = character.name;
            holder.transform.localPosition = Vector3.zero;
            _characterHolders.Add(holder);
            foreach (var item in character.Holders)
            {
                item.InitHolder(_characterEquipment, _equipmentInventory.transform);
                // Takes each inventory item whose hero and body part match this character and
                // slot, and moves it under the character's holder.
                foreach (Equipment part in _equipmentInventory.CurrentEquipment.Where(part => part.Hero == character.Hero && part.Part == item.Part).ToList())
                {
                    part.transform.SetParent(holder);                    
                    part.View.OnPointClick += item.AddItem;
                    // Items the profile already has active are placed in the slot now, so the
                    // screen opens with them equipped.
                    if (GameController.Instance.Profile.isEquipmentActive(part.Bonus))
                    {
                        item.AddItem(part);
                    }
                }
            }
            // Adds two empty cells for each slot the character has: 3 slots give 6 cells.
            for (int i = 0; i < character.Holders.Count * 2; i++)
            {
                Instantiate(_empthyCell, holder);
            }
        }
    }
}
