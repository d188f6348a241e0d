namespace game
{
    public enum DIFFICULTY_NAMES
    {
        EASY,
        NORMAL,
        HARD
    }

    public enum BonusTypes
    {
    }

    public enum EquipmentBonuses
    {
    }

    public enum AwardType
    {
        ALL_BONUSES,
        COLLECT_ALL_EQIPMENT
    }

    public enum AwardCollectableType
    {
    }
}
