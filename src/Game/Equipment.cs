/*
 * Represents one equippable item. Init fills its name, description, bonus, hero and body part from
 * an EquipmentSetting and passes the setting and info bubble on to its EquipmentView. While
 * enabled, it turns the view's hover events into showing or hiding that bubble. EquipItem and
 * RemoveItem move the view into or out of a holder and switch the item's bonus on or off in the
 * game profile. They raise OnEquip or OnDIsEquip last, so listeners see the profile already
 * updated.
 */
using game;
using UnityEngine;

namespace Game
{
    public class Equipment : MonoBehaviour
    {
        [SerializeField] private EquipmentBonuses _bonus;
        [SerializeField] private E_PEOPLE_TYPE _hero;
        [SerializeField] private BodyPart _part;
        [SerializeField] private string _name;
        [SerializeField] private string _description;
        [SerializeField] private EquipmentView _view;

        private EquipmentBubble _info;
        private TextReplaceController _textReplaceController;

        /// <summary>
        /// Reads the profile on every access instead of caching, and looks the item up by its bonus
        /// value alone.
        /// </summary>
        public bool isEquipment => GameController.Instance.Profile.isEquipmentActive(_bonus);

        public EquipmentBonuses Bonus => _bonus;
        public BodyPart Part => _part;

        public E_PEOPLE_TYPE Hero
        {
            get => _hero;
            set => _hero = value;
        }

        public EquipmentView View => _view;

        public event System.EventHandler<Equipment> OnEquip;
        public event System.EventHandler<Equipment> OnDIsEquip;

        public void Init(EquipmentSetting setting, EquipmentBubble info)
        {
            _textReplaceController = GameController.Instance.GetTextReplaceController();
            // Name and description are looked up by text key, and a null key is passed on as an
            // empty string. The resolved name also becomes the GameObject's name.
            _name = _textReplaceController.GetTextByKey(setting.name ?? "");
            name = _name;
            _description = _textReplaceController.GetTextByKey(setting.DescriptionKey ?? "");
            _bonus = setting.Bonus;
            _hero = setting.HeroType;
            _part = setting.BodyPart;

            _view.Init(setting, info);
            _info = info;
        }

        private void OnEnable()
        {
            _view.OnEnter += ShowInfo;
            _view.OnExit += CloseInfo;
        }

        /// <summary>
        /// When a holder deactivates this object on equip, this unsubscribes the view's hover
        /// events, so hovering the view no longer opens the bubble; the holder's own pointer
        /// handlers show it instead.
        /// </summary>
        private void OnDisable()
        {
            _view.OnEnter -= ShowInfo;
            _view.OnExit -= CloseInfo;
        }

        public void CloseInfo(object sender, System.EventArgs e)
        {
            _info.gameObject.SetActive(false);
        }

        public void ShowInfo(object sender, System.EventArgs e)
        {
            // EquipmentView clears isEnable while a drag is in progress, so no bubble appears
            // during a drag.
            if (_info.isEnable)
            {
                _info.gameObject.SetActive(true);
                _info.transform.position = _view.transform.position;
                _info.SetInfo(new EquipmentInfo(_name, _description));
            }
        }

        public void EquipItem(Transform holder)
        {
            // Setting Parent first lets the view's AddItem reparent the view under this holder.
            _view.Parent = holder;
            _view.AddItem();
            GameController.Instance.Profile.ActiveEquipmentBonus(Bonus);
            
            OnEquip?.Invoke(this, this);
        }

        public void RemoveItem()
        {
            _view.RemoveItem();
            GameController.Instance.Profile.DisActiveEquipmentBonus(Bonus);
            
            OnDIsEquip?.Invoke(this, this);
        }
    }
}
