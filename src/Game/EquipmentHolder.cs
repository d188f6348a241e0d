/*
 * A body-part slot that accepts equipment through a drop or a view click event. It rejects items
 * whose part or hero doesn't match the slot and its character. Accepting an item first unequips
 * whatever was there, then equips the new item under this slot, hides the item object and switches
 * the slot sprite to active. Clicking the slot unequips the item and shows it again, and hovering
 * shows or hides the current item's info bubble. InitHolder must run before any of this, because
 * it supplies the view, the character and the inventory.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game
{
    public class EquipmentHolder : MonoBehaviour, IDropHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private BodyPart _part;

        private EquipmentHolderView _view;
        private Transform _inventory;
        private CharacterEquipment _characterEquipment;
        private Equipment _currentEquipment;
        private bool _isEquipped;

        public BodyPart Part => _part;

        public void InitHolder(CharacterEquipment characterEquipment, Transform inventory)
        {
            _view = GetComponent<EquipmentHolderView>();
            _view.Init();
            _characterEquipment = characterEquipment;
            _inventory = inventory;
        }

        public void AddItem(Equipment item)
        {
            // Each slot holds one item: the previous one is unequipped, which also turns its bonus
            // off, before the new one is stored.
            _currentEquipment?.RemoveItem();
            
            _isEquipped = true;
            _currentEquipment = item;
            _currentEquipment.EquipItem(transform);
            _currentEquipment.gameObject.SetActive(false);
            _view.SetSprite(_isEquipped);
        }

        /// <summary>
        /// This signature matches EquipmentView.OnPointClick, so a click on an inventory item can
        /// equip it here under the same checks as a drop.
        /// </summary>
        public void AddItem(object sender, EquipmentView view)
        {
            var equipment = view.Equipment;
            if (equipment == null || equipment.Part != _part || _characterEquipment.Character.Hero != equipment.Hero)
            {
                return;
            }

            AddItem(equipment);
        }

        public void OnDrop(PointerEventData eventData)
        {
            // pointerDrag is null when nothing is being dragged, and the null-conditional sends
            // that case to the rejecting branch.
            EquipmentView view = eventData.pointerDrag?.GetComponent<EquipmentView>();
            if (view == null || view.Equipment.Part != _part || _characterEquipment.Character.Hero != view.Equipment.Hero)
            {
                return;
            }

            AddItem(view.Equipment);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            RemoveItem();
        }

        public void RemoveItem()
        {
            // Clicking an empty slot does nothing.
            if (_isEquipped)
            {
                _currentEquipment.RemoveItem();
                _isEquipped = false;
                _currentEquipment.gameObject.SetActive(true);
                _view.SetSprite(_isEquipped);
                _currentEquipment?.CloseInfo(this, EventArgs.Empty);
                _currentEquipment = null;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _currentEquipment?.ShowInfo(this, EventArgs.Empty);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _currentEquipment?.CloseInfo(this, EventArgs.Empty);
        }
    }
}
