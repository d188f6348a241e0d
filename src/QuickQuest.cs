/*
 * A quick-quest asset from the create menu, holding the giver prefab and sprite plus the required
 * and reward resource lists.
 */
using game;
using UnityEngine;

[CreateAssetMenu(fileName = "Quest_level_", menuName = "Quick Quest")]
public class QuickQuest : ScriptableObject
{  
    [SerializeField]
    public GameObject questGiverPrefab;

    [SerializeField]
    public Sprite questGiverSprite;

    [SerializeField]
    public ResourceList requiredResources;
    
    [SerializeField]
    public ResourceList rewardResources;              
}
