using UnityEngine;
using UnityEngine.UI;

namespace UI.LevelUI
{
    // The weather's sign on the level's panel; in a quest's weather it shows the quest's giver.
    public class WeatherIndicator : MonoBehaviour
    {
        public Image Icon;

        public void ChangeQuestSprite(Sprite sprite)
        {
            Icon.sprite = sprite;
        }
    }
}
