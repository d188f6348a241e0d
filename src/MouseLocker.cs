/*
 * Reacts to the application losing or gaining focus. On focus loss it switches to the system
 * cursor and disables every MonoBehaviour on the EventSystem's object, so UI input stops. On focus
 * gain it waits one frame, then restores the profile's cursor choice and turns those components
 * back on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseLocker : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnApplicationFocus(bool focus)
    {
        StartCoroutine(OnFocus(focus));
    }

    private IEnumerator OnFocus(bool enable)
    {
        if (enable)
        {
            yield return null;
        }

        // The system cursor is used whenever the app is unfocused, and otherwise only if the
        // profile asks for it.
        game.GameController.Instance.SetSystemCursor(!enable || game.GameController.Instance.Profile.IsSystemCursor);

        var eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem == null)
        {
            // Scenes without an EventSystem only get the cursor change.
            yield break;
        }

        var modules = eventSystem.GetComponents<MonoBehaviour>();
        foreach (var module in modules)
        {
            module.enabled = enable;
        }
    }
}
