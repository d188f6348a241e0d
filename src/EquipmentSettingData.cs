/*
 * A ScriptableObject asset listing equipment settings. Each entry pairs a description key and icon
 * with the bonus it grants, the hero type it is for and the body part slot it fills.
 */
using game;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "EquipmentData")]
public class EquipmentSettingData : ScriptableObject
{
    public List<EquipmentSetting> EquipmentData => _equipmentData;

    [SerializeField]
    private List<EquipmentSetting> _equipmentData = new List<EquipmentSetting>();
}

[Serializable]
public class EquipmentSetting
{
    public string name;

    [Header("VisualSetting")]
    public string DescriptionKey;
    public Sprite Icon;

    [Header("GameSetting")]
    public EquipmentBonuses Bonus;
    public E_PEOPLE_TYPE HeroType;
    public Game.BodyPart BodyPart;    
}
