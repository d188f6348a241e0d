/*
 * Turns clicks on the left and right UI buttons into plain EventHandler events, with itself as
 * sender and EventArgs.Empty. Button listeners live only while the component is enabled, so
 * disabling it stops both events.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharacterEquipmentView : MonoBehaviour
{
    public event EventHandler onLeftButtonClick;
    public event EventHandler onRightButtonClick;

    [SerializeField]
    private Button _leftButton;

    [SerializeField]
    private Button _rightButton;

    private void OnEnable()
    {
        _leftButton.onClick.AddListener(OnLeftButtonClick);
        _rightButton.onClick.AddListener(OnRightButtonClick);
    }

    private void OnDisable()
    {
        _leftButton.onClick.RemoveListener(OnLeftButtonClick);
        _rightButton.onClick.RemoveListener(OnRightButtonClick);
    }

    private void OnLeftButtonClick()
    {
        onLeftButtonClick?.Invoke(this, EventArgs.Empty);
    }

    private void OnRightButtonClick()
    {        
        onRightButtonClick?.Invoke(this, EventArgs.Empty);
    }
}
