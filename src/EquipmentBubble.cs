/*
 * Shows an equipment item's name and description text in a bubble shifted by a fixed offset.
 */
using Game;
using TMPro;
using UnityEngine;

public class EquipmentBubble : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _nameEquipment;

    [SerializeField]
    private TextMeshProUGUI _description;

    [SerializeField]
    private Vector3 _offset;

    public bool isEnable;

    public void SetInfo(EquipmentInfo info)
    {
        // The offset is added to the current position, so it is relative to wherever the bubble is
        // when SetInfo is called.
        transform.position += _offset;
        _nameEquipment.text = info.Name;
        _description.text = info.Description;
    }
}
