/*
 * Fills an award popup from an AwardInfo with translated texts and fades it in or out with
 * coroutines timed by unscaled time, so the fades run even when the time scale is zero. SetAward
 * fills the texts, Show activates the object and fades it in, and Hide fades it out and
 * deactivates it.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using game;

public class AwardPanel : MonoBehaviour
{
    public float ShowAnimationTime = 1f;
    public float HideAnimationTime = 1f;

    public TextMeshProUGUI TitleAchivment;
    public Image AwardImage;
    public TextMeshProUGUI AwardTitle;
    public TextMeshProUGUI AwardDescription;
    public CanvasGroup CanvasGroup;

    public void SetAward(AwardInfo info)
    {
        if (info == null)
        {
            Debug.LogError("Ward info is null");
            return;
        }
        Debug.Log(info.Name);
        Debug.Log(info.OnlyCE);
        // OnlyCE awards hide the panel, and the awards controller does not show them.
        if (info.OnlyCE)
            gameObject.SetActive(false);

        TextReplaceController text = GameController.Instance.GetTextReplaceController();

        AwardImage.sprite = info.AwardSprite;
        TitleAchivment.text = text.GetTextByKey("new_award");
        // The name uses the translation key with "_name" appended and the description uses the
        // bare key, so key "k" reads "k_name" and "k".
        AwardTitle.text = text.GetTextByKey(info.TranslationKey + "_name");
        AwardDescription.text = text.GetTextByKey(info.TranslationKey);
    }

    public IEnumerator Show()
    {
        float timePassed = 0f;
        gameObject.SetActive(true);
        while (timePassed < ShowAnimationTime)
        {
            timePassed += Time.unscaledDeltaTime;
            // Alpha grows linearly with real time, so with ShowAnimationTime 1 and 0.25 s frames
            // it goes 0.25, 0.5, 0.75, 1. A zero or negative duration skips the loop and alpha
            // jumps straight to 1.
            CanvasGroup.alpha = (timePassed / ShowAnimationTime);
            yield return new WaitForSecondsRealtime(0);
        }
        CanvasGroup.alpha = 1f;
    }

    public IEnumerator Hide()
    {
        float timePassed = 0f;
        while (timePassed < HideAnimationTime)
        {
            timePassed += Time.unscaledDeltaTime;
            // Mirrors Show: alpha falls toward 0 and may dip below it on the last step, which the
            // assignment after the loop corrects.
            CanvasGroup.alpha = (1f - timePassed / HideAnimationTime);
            yield return new WaitForSecondsRealtime(0);
        }
        CanvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
