/*
 * Builds scrolling credits from the strings the text controller returns for "authors". The first
 * two strings go into the existing header and body Text objects, and each further string gets a
 * copy of one of them, chosen by IsFullName and stacked downward. Update then moves the parent up
 * by 100 units per second of scaled time and puts it back at -600 once it passes fullUp.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreditsPanel : MonoBehaviour
{
    public Text HeaderText;
    public Text BodyText;
    public float HeaderSpacing;
    public float BodySpacing;

    private float fullUp;

    private RectTransform textParent;
    private game.TextReplaceController _textReplaceController;

    void Start()
    {
        _textReplaceController = game.GameController.Instance.GetTextReplaceController();
        // Each spacing becomes the gap plus the template's own height, so one step down clears a
        // whole text box.
        HeaderSpacing += HeaderText.rectTransform.sizeDelta.y;
        BodySpacing += BodyText.rectTransform.sizeDelta.y;
        textParent = HeaderText.transform.parent.GetComponent<RectTransform>();
        textParent.anchoredPosition = new Vector2(0, -600);

        var tmpStr = _textReplaceController.GetStringsContains("authors");
        // With fewer than two strings nothing is laid out and fullUp stays 0, so the scroll
        // restarts as soon as it rises above 0.
        if (tmpStr.Count < 2)
            return;

        var PullText = new List<Text>(tmpStr.Count) { HeaderText, BodyText };
        var lastPos = HeaderText.rectTransform.anchoredPosition.y - BodySpacing;
        BodyText.rectTransform.anchoredPosition = new Vector2(0, lastPos);

        for (int i = 2; i < tmpStr.Count; i++)
        {
            // A line whose character after its first space is upper case counts as a name and uses
            // the body template; anything else becomes a header.
            var isHeader = !IsFullName(tmpStr[i]);
            lastPos -= isHeader ? HeaderSpacing : BodySpacing;
            var prefab = isHeader ? HeaderText : BodyText;
            PullText.Add(Instantiate(prefab, textParent));
            // PullText already holds the two templates at indices 0 and 1, so index i is the copy
            // added just above.
            PullText[i].rectTransform.anchoredPosition = new Vector2(0, lastPos);
            PullText[i].text = tmpStr[i];
        }

        HeaderText.text = tmpStr[0];
        BodyText.text = tmpStr[1];

        // fullUp is the height at which the scroll restarts; BodySpacing 30 and lastPos -300 give
        // 330.
        fullUp = BodySpacing - lastPos;
    }

    bool IsFullName(string str)
    {
        var spaceIndex = str.IndexOf(' ');
        // Without a space, or with a space as the last character, there is no second word to
        // inspect.
        if (spaceIndex < 0 || spaceIndex == str.Length - 1)
            return false;

        var name = str[spaceIndex + 1];
        if (char.IsDigit(name))
            return false;
        // Non-letters such as '-' equal their own upper case, so they also count as a name.
        return char.ToUpper(name) == name;
    }

    private void Update()
    {
        if (textParent.anchoredPosition.y > fullUp)
        {
            textParent.anchoredPosition = new Vector2(0, -600);
        }
        textParent.anchoredPosition += new Vector2(0, Time.deltaTime * 100);
    }
}
