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

        public AwardInfo GetAwardInfo(AwardType type)
        {
            return GameController.Instance.AwardsConfig.Find(a => a.Name == type);
        }

        public void AddAwardCollectableProgress(AwardCollectableType type, int count)
        {
            GameController.Instance.GetProfileManager().AddCollectable(type, count);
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
        public int CollectableAmount;
        public int IntParam;
    }
}
