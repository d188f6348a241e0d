using UnityEngine;

namespace game
{
    /// <summary>
    /// A level's button on the world map; the map road runs from button to button.
    /// </summary>
    public class MapButton : MonoBehaviour
    {
        public int LevelNumber;
    }
}
