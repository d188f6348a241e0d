using UnityEngine;

namespace game
{
    // An award that the level's designer hands out: Apply completes it in the profile.
    public class AwardsInterface : MonoBehaviour
    {
        [SerializeField] private AwardType _award;

        public void Apply()
        {
            GameController.Instance.GetAwardsController().SetAwardCompleted(_award);
        }
    }
}
