using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    // The dialog panel of the level: each phrase of a dialog in turn, the next at a click.
    public class CDialog : MonoBehaviour
    {
        public Text Text;

        public void PlayDialog(Dialog dialog)
        {
            if (dialog == null || dialog.Phrases.Count == 0)
            {
                return;
            }
            gameObject.SetActive(true);
            StartCoroutine(Play(dialog));
        }

        private IEnumerator Play(Dialog dialog)
        {
            foreach (var phrase in dialog.Phrases)
            {
                Text.text = GameController.Instance.GetTextReplaceController().GetTextByKey(phrase);
                do
                {
                    yield return null;
                } while (!Input.GetMouseButtonDown(0));
            }
            gameObject.SetActive(false);
        }
    }

    public class CBubble : MonoBehaviour
    {
        public void HideBubble()
        {
            gameObject.SetActive(false);
        }
    }

    // What the bubble over an object tells; each part of the object adds its own.
    public class BubbleInfo
    {
    }

    // The result panel: it shows the score and records the level's statistics in the profile.
    public class CLevelResult : MonoBehaviour
    {
        public Text ScoreText;

        public void Show(LevelData data)
        {
            gameObject.SetActive(true);
            ScoreText.text = data.Score.ToString();

            var profile = GameController.Instance.GetProfileManager();
            var levelNumber = GameController.Instance.CurrentLevelNumber;
            var stats = profile.GetLevelStats(levelNumber);
            stats.CompleteCount++;
            stats.LastScore = data.Score;
            stats.BestScore = Math.Max(stats.BestScore, data.Score);
            stats.LastCompleteTime = data.LevelTime;
            stats.BestCompleteTime = stats.CompleteCount == 1 ? data.LevelTime : Math.Min(stats.BestCompleteTime, data.LevelTime);
            stats.Medal = Math.Max(stats.Medal, data.Medal);
            profile.SetLevelStats(levelNumber, stats);
        }
    }

    // A floating "+N" beside a resource's icon: it rises for a second, then it is gone.
    public class CIncomeText : MonoBehaviour
    {
        private const float RiseTime = 1f;

        public Text Text;
        public Image Icon;

        public IEnumerator Show(int count, Sprite res, Vector3 pos, bool destroyAtEnd)
        {
            Text.text = (count > 0 ? "+" : "") + count;
            Icon.sprite = res;
            transform.position = pos;
            for (var time = 0f; time < RiseTime; time += Time.deltaTime)
            {
                transform.position += Vector3.up * Time.deltaTime;
                yield return null;
            }
            if (destroyAtEnd)
            {
                Destroy(gameObject);
            }
        }
    }

    // The resources of the level's panel, a cell each, named after the resource.
    public class ResourcesPanel : MonoBehaviour
    {
        public GameObject GetResourceCell(Sprite res)
        {
            return transform.Find(res.name)?.gameObject;
        }
    }

    public class CObjectivesController : MonoBehaviour
    {
    }

    public class CTutorialControl : MonoBehaviour
    {
    }
}
