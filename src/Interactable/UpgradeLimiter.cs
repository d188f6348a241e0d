/*
 * At Start, trims the object's state list to at most maxLevel + 1 states, where maxLevel is the
 * level config's maximum for this upgrade type.
 */
using System.Collections.Generic;
using game;
using UnityEngine;

namespace Interactable
{
    public class UpgradeLimiter : MonoBehaviour
    {
        [SerializeField]
        private E_UPGRADE_TYPE type;

        private void Start()
        {
            var levelConfig = CLevelController.Instance.GetLevelConfig();
            var maxLevel = levelConfig.GetMaxUpgradeLevel(type);
            
            List<StateData> states = GetComponent<StateController>().GetStates;
            if (states.Count > maxLevel)
            {
                // maxLevel 2 with five states removes indices 3 and 4 and keeps 0 to 2.
                states.RemoveRange(maxLevel + 1, states.Count - maxLevel - 1);                
            }
            
        }
    }
}
