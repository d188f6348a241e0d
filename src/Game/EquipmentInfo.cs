/*
 * A plain name and description pair handed to the info bubble when it is shown.
 */
using UnityEngine;

namespace Game
{
    public class EquipmentInfo
    {
        public string Name;
        public string Description;

        public EquipmentInfo(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
