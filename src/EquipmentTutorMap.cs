/*
 * On wake, shows the map's equipment button only when the profile holds some equipment, and the
 * first time that is true it also opens the map tutorial and sets its flag so it never opens
 * again.
 */
using game;
using UnityEngine;

public class EquipmentTutorMap : MonoBehaviour
{
    [SerializeField] private GameObject _tutor;
    [SerializeField] private GameObject _button;

    private void Awake()
    {
        if (GameController.Instance.GetProfileManager().GetEqupmentCount() > 0)
        {
            if (!GameController.Instance.Profile.HasFlag("Show_equipment_tutor_map"))
            {
                _tutor.SetActive(true);
                GameController.Instance.Profile.SetFlag("Show_equipment_tutor_map");
            }

            _button.SetActive(true);

        }
        else
        {
            _button.SetActive(false);
        }
    }
}
