/*
 * Swaps a slot's Image between the sprite it started with and an active sprite. Init must run
 * first to capture that starting sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public class EquipmentHolderView : MonoBehaviour
    {
        [SerializeField] private Sprite _activeSprite;

        private Sprite _inactiveSprite;
        private Image _icon;

        public void Init()
        {
            _icon = GetComponent<Image>();
            _inactiveSprite = _icon.sprite;
        }

        public void SetSprite(bool isActive)
        {
            _icon.sprite = isActive ? _activeSprite : _inactiveSprite;
        }
    }
}
