/*
 * Draws a hover bubble for the current quick quest. It shows one icon per required and reward
 * resource, with the needed counts in red where the level is short. The exclamation mark and the
 * Complete button are on only while the level has enough of everything. SetQuestToShow fills the
 * bubble and re-checks on each resource count change until RemoveListeners runs. Hovering the
 * holder shows the bubble, and leaving the bubble's own collider hides it again.
 */
using game;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuickQuestBubble : MonoBehaviour
{
    public QuestData TestData;

    public Image ExclamationImage;
    public GameObject BubbleHolder;
    public GameObject ImageHolder;

    public Image SelfImage;

    public Button CompleteButton;

    public BoxCollider2D SelfCollider;    

    public GameObject NeedRow;
    public GameObject IncomeRow;                                
    
    private QuestData questToShow;

    private readonly List<Text> _incomeTexts = new List<Text>();
    private readonly List<Image> _incomeImages = new List<Image>();

    private readonly List<Text> _needTexts = new List<Text>();
    private readonly List<Image> _needImages = new List<Image>();

    private Color _defaultColor = Color.white;
    private Color _brightColor = Color.red;
    private TextReplaceController _textReplaceController;                          

    private void Awake()
    {
        _textReplaceController = GameController.Instance.GetTextReplaceController();
    }

    private void Start ()
    {
        Init();
    }                        

    private void Init()
    {
        InitTextRows();

        // The bubble starts hidden, with no exclamation mark and Complete off, until a quest is
        // set.
        SetSelfActive(false);
        ExclamationImage.gameObject.SetActive(false);
        ExclamationImage.color = Color.white;
        CompleteButton.interactable = false;                                

        // The bubble is placed on its holder once, at start-up.
        transform.position = BubbleHolder.transform.position;

        BubbleHolder.GetComponent<MouseEvents>().OnMouseEnterInteraction.AddListener(() =>
        {
            SetSelfActive(true);
            // The bubble's own collider is on only while it is shown, so its exit event fires
            // after the pointer has entered through the holder.
            SelfCollider.enabled = true;
        });

        GetComponent<MouseEvents>().OnMouseExitInteraction.AddListener(() =>
        {
            SetSelfActive(false);
            SelfCollider.enabled = false;
        });
    }

    private void CheckQuestRequirements()
    {        
        SetLines();
        if (CLevelController.Instance.EnoughResources(questToShow.requiredResources))
        {
            CompleteButton.interactable = true;
            ExclamationImage.gameObject.SetActive(true);
        }
        else
        {
            CompleteButton.interactable = false;
            ExclamationImage.gameObject.SetActive(false);
        }
    }          
    
    private void InitTextRows()
    {
        _incomeTexts.AddRange(IncomeRow.GetComponentsInChildren<Text>());
        // GetComponentsInChildren includes the row itself and searches depth-first, so this drops
        // the first Text found, which is never filled with a count.
        _incomeTexts.RemoveAt(0);

        _needTexts.AddRange(NeedRow.GetComponentsInChildren<Text>());
        _needTexts.RemoveAt(0);

        _incomeImages.AddRange(IncomeRow.GetComponentsInChildren<Image>());
        _needImages.AddRange(NeedRow.GetComponentsInChildren<Image>());        
    }

    public void SetQuestToShow(QuestData newQuest)
    {
        questToShow = newQuest;
        CheckQuestRequirements();
        // From here on, every resource count change redraws the lines and re-checks the button.
        CLevelController.Instance.OnResourceCountChange.AddListener(CheckQuestRequirements);
    }

    public void RemoveListeners()
    {
        CLevelController.Instance.OnResourceCountChange.RemoveListener(CheckQuestRequirements);
    }
    
    public void SetSelfActive(bool flag)
    {        
        SelfImage.enabled = flag;
        ImageHolder.SetActive(flag);
    }                                      

    private void SetLines()
    {
        ResourceList currentResourceList = questToShow.requiredResources;        
        ClearLines();        

        int index = 0;
        // The need row is shown only when there is at least one required resource.
        NeedRow.SetActive(currentResourceList.Count > 0);
        foreach (var item in currentResourceList)
        {
            // Slots are filled in list order, so the row must hold at least as many slots as there
            // are entries. A count turns red when the level lacks that amount of the resource.
            SetResource(_needTexts[index], _needImages[index], item, !CLevelController.Instance.EnoughResource(item.Key, item.Value));
            index++;
        }

        currentResourceList = questToShow.rewardResources;

        // With no rewards the income row stays hidden from ClearLines.
        if (currentResourceList.Count == 0)
            return;

        index = 0;
        IncomeRow.SetActive(true);
        foreach (var item in currentResourceList)
        {
            SetResource(_incomeTexts[index], _incomeImages[index], item);
            index++;
        }
    }

    private void ClearLines()
    {
        // Every slot and its parent are hidden first, so slots left over from a longer previous
        // list do not stay visible.
        _needImages.ForEach(i => i.gameObject.SetActive(false));
        _needTexts.ForEach(t =>
        {
            t.gameObject.SetActive(false);
            t.transform.parent.gameObject.SetActive(false);
        });

        _incomeImages.ForEach(i => i.gameObject.SetActive(false));
        _incomeTexts.ForEach(t =>
        {
            t.gameObject.SetActive(false);
            t.transform.parent.gameObject.SetActive(false);
        });

        NeedRow.SetActive(false);
        IncomeRow.SetActive(false);
    }

    private void SetResource(Text text, Image image, KeyValuePair<Sprite, int> res, bool redText = false)
    {
        // A count of zero or less hides the number but still shows the icon: (icon, 3) shows "3",
        // (icon, 0) shows only the icon.
        if (res.Value > 0)
        {
            text.gameObject.SetActive(true);
            text.text = res.Value.ToString();
            text.color = redText ? _brightColor : _defaultColor;
        }
        else
        {
            text.gameObject.SetActive(false);
        }
        image.transform.parent.gameObject.SetActive(true);
        image.gameObject.SetActive(true);
        image.sprite = res.Key;
    }
}
