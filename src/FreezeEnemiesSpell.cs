/*
 * Freezes every currently active enemy for as long as the attached altar's "cast_duration" state
 * lasts. The length is read when Activate runs, so changes to the state take effect on the next
 * cast.
 */
using game;
using Interactable;
using UnityEngine;

public class FreezeEnemiesSpell : MonoBehaviour
{
    private InteractableObject _altar;

    private void Awake()
    {
        _altar = GetComponent<InteractableObject>();
    }

    public void Activate()
    {
        float duration = _altar.StatesApi.GetStateByName("cast_duration").WorkTime;

        foreach (var enemy in CLevelController.Instance.GetUnitController().GetActiveEnemies())
        {
            enemy.Freeze(duration);
        }
    }
}
