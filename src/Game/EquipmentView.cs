/*
 * Draggable UI image of an equipment item. Init records its starting parent as the home slot. A
 * drag lifts the image onto the scene canvas, and on release it returns to whatever Parent holds
 * by then, which a holder's drop may have changed. AddItem and RemoveItem move it into a holder or
 * back home, and raycastTarget tracks whether it can still be clicked or dragged. Hover and click
 * are forwarded as events, and the info bubble is disabled during a drag.
 */
using System;
using game;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game
{
    public class EquipmentView : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Image _image;
        [SerializeField] private Equipment _equipment;

        private Canvas _canvas;
        private RectTransform _rectTransform;
        private Transform _holder;
        private Transform _parent;
        private bool _isDragging;
        private EquipmentBubble _info;

        public event EventHandler<EquipmentView> OnPointClick;
        public event EventHandler OnEnter;
        public event EventHandler OnExit;

        public Transform Parent
        {
            get => _parent;
            set => _parent = value;
        }

        public Equipment Equipment => _equipment;

        public void Init(EquipmentSetting setting, EquipmentBubble info)
        {
            _rectTransform = GetComponent<RectTransform>();
            _canvas = FindObjectOfType<EquipmentSceneController>().GetComponent<Canvas>();
            _parent = transform.parent;
            // Both fields start as the inventory slot: _parent changes with drags and equips,
            // while _holder stays the home to return to.
            _holder = transform.parent;
            _image.sprite = setting.Icon;
            _info = info;
        }

        public void RemoveItem()
        {
            _image.raycastTarget = true;
            _parent = _holder;
            transform.SetParent(_holder);
            _rectTransform.localPosition = Vector3.zero;
            _holder.gameObject.SetActive(true);
        }

        public void AddItem()
        {
            transform.SetParent(_parent);
            _rectTransform.localPosition = Vector3.zero;
            // With raycasts off, an equipped item takes no more clicks or drags.
            _image.raycastTarget = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _parent = transform.parent;
            // Reparenting to the canvas draws the item above other UI while it is dragged.
            // Disabling raycasts lets the drop target under the pointer receive the drop instead
            // of this image.
            _rectTransform.SetParent(_canvas.transform);
            _isDragging = true;
            _image.raycastTarget = false;
            _info.isEnable = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Dividing by scaleFactor converts screen pixels to canvas units: with scaleFactor 2,
            // a 10-pixel pointer move shifts the item 5 units.
            _rectTransform.anchoredPosition += eventData.delta / _canvas.scaleFactor;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Unity's input module sends the drop before the end-drag event, so if a holder
            // accepted the drop, Parent already points at that holder.
            transform.SetParent(_parent);
            _isDragging = false;
            // An item whose bonus is active stays non-interactive after the drag.
            _image.raycastTarget = !GameController.Instance.Profile.isEquipmentActive(_equipment.Bonus);
            _rectTransform.localPosition = Vector3.zero;
            _info.isEnable = true;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_image.raycastTarget && !_isDragging)
            {
                OnPointClick?.Invoke(this, this);
                _rectTransform.localPosition = Vector3.zero;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!_isDragging)
            {
             OnEnter?.Invoke(this, EventArgs.Empty);   
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            OnExit?.Invoke(this, EventArgs.Empty);
        }
    }
}
