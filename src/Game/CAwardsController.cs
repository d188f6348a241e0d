using System;
using System.Collections;
using UnityEngine;

namespace game
{
    /// <summary>
    /// The achievements: a completed award is kept in the current profile.
    /// </summary>
    public class CAwardsController
    {
        private const float AwardShowTime = 3f;

        private bool _showing;

        /// <summary>
        /// An award completed for the first time is shown on the GameController's award panel.
        /// </summary>
        public void SetAwardCompleted(AwardType type)
        {
            if (!GameController.Instance.GetProfileManager().IsAwardCompleted(type))
            {
                GameController.Instance.StartCoroutine(ShowAward(GetAwardInfo(type)));
            }
            GameController.Instance.GetProfileManager().SetAwardCompleted(type);
        }

        // Awards completed together are shown one after the other; one that the panel refuses (no entry, or OnlyCE)
        // is not shown.
        private IEnumerator ShowAward(AwardInfo info)
        {
            while (_showing)
            {
                yield return null;
            }
            var panel = GameController.Instance.GetComponentInChildren<AwardPanel>(true);
            panel.SetAward(info);
            if (info == null || info.OnlyCE)
            {
                yield break;
            }
            _showing = true;
            yield return panel.Show();
            yield return new WaitForSecondsRealtime(AwardShowTime);
            yield return panel.Hide();
            _showing = false;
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
        public Sprite AwardSprite;
        public bool OnlyCE;
    }
}
