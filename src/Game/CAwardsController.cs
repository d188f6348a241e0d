using System;

namespace game
{
    /// <summary>
    /// The achievements: a completed award is kept in the current profile.
    /// </summary>
    public class CAwardsController
    {
        public void SetAwardCompleted(AwardType type)
        {
            GameController.Instance.GetProfileManager().SetAwardCompleted(type);
        }
    }

    /// <summary>
    /// One award as it is set up on the GameController prefab.
    /// </summary>
    [Serializable]
    public class AwardInfo
    {
        public AwardType Name;
        public string TranslationKey;
    }
}
