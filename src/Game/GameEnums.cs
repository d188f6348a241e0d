/*
 * Declares the game's enumerations: difficulty, the bonuses and equipment bonuses that
 * IPlayerProfile checks, awards, unit kinds, enemy kinds and weather. Only E_PEOPLE_TYPE gives its
 * members explicit numbers; the others count from 0 in declaration order.
 */
namespace game
{
    public enum DIFFICULTY_NAMES
    {
        EASY,
        NORMAL,
        HARD
    }

    /// <summary>
    /// Each member is a key that IPlayerProfile.IsBonusActive answers for; inserting a member in
    /// the middle shifts the number of every member after it.
    /// </summary>
    public enum BonusTypes
    {
        FREEZE_TIME_UP,
        SUCCUBUS_CHARM_SPEED_DOWN,
        WORKER_SPEED_UP,
        DOG_SPEED_UP,
        WIFE_SPEED_UP,
        GREMLIN_SPEED_UP,
        HERO_SPEED_UP,
        SPELLBOOK_SPEED_UP,
        RAVEN_SPEED_UP,
        SKELETON_WOLF_SPEED_DOWN,
        SUCCUBUS_KNIGHT_SPEED_DOWN,
        SCORPION_SPEED_DOWN,
        SPIRIT_SPEED_DOWN,
        SCROLL_SPEED_DOWN,
        VAMPIRE_SPEED_DOWN,
        BAD_SPELL_DURATION_DOWN,
        FIELDS_COOLDOWN_DOWN,
        MILL_SPEED_UP,
        DRUID_SPEED_UP,
        LUMBERCAMP_SPEED_UP,
        FACTORY_SPEED_UP,
        SPELL_DURATION_UP,
        SPELLBOOK_DURATION_UP,
        GOLD_TIME_UP,
        BOILER_PRICE_DOWN,
        TOWER_RADIUS_UP,
        ALTAR_PRICE_DOWN,
        TENT_RADIUS_UP,
        TRAP_PRICE_DOWN,
        FIRE_PRICE_DOWN,
        CHEST_WORKTIME_DOWN,
        MAGIC_BRIDGE_PRICE_DOWN,
        WORKSHOP_SPEED_UP,
        BAD_WEATHER_REDUCE
    }

    /// <summary>
    /// None comes first, so it is the value 0 and the default of an unset field of this type.
    /// </summary>
    public enum EquipmentBonuses
    {
        None,
        ANTI_SPELL_AURA_REDUCE,
        ANVIL_SPEED_UP,
        ATTACK_PRICE_REDUCE,
        BIG_GREMLIN_DESTROY_STONE,
        PRESS_BUTTON_FREE
    }

    /// <summary>
    /// Counted from 0: ALL_BONUSES is 0 and WORKERS_X_LEVEL_Y is 12.
    /// </summary>
    public enum AwardType
    {
        ALL_BONUSES,
        COLLECT_ALL_EQIPMENT,
        NO_REPEAT_EQUIPMENT,
        FOOD_X,
        FOOD_X_ON_LEVEL_Y,
        GOLD_X,
        GOLD_X_ON_LEVEL_Y,
        MANA_X,
        MANA_X_ON_LEVEL_Y,
        WOOD_X,
        CUT_X_WOOD_LEVEL_Y,
        WORKERS_X,
        WORKERS_X_LEVEL_Y
    }

    public enum AwardCollectableType
    {
        CLOCK_X_USAGES,
        ENEMIES_X_DEFEATED
    }

    /// <summary>
    /// The kinds of units. The heroes with equipment are John (E_HERO), Mary (E_WIFE) and the gremlin
    /// (E_GREMLIN), the ids 1, 4 and 10. A state that E_TIME works runs by itself, with no worker.
    /// </summary>
    public enum E_PEOPLE_TYPE
    {
        /// <summary>
        /// The numbers are fixed: 9 has no member, so casting 9 to this type gives an unnamed
        /// value, and E_GREMLIN stays 10 whatever is added.
        /// </summary>
        E_WORKER = 0,
        E_HERO = 1,
        E_HUMAN = 2,
        E_DOG = 3,
        E_WIFE = 4,
        E_MERCENARY = 5,
        E_MAGIC_BOOK = 6,
        E_RAVEN = 7,
        E_TIME = 8,
        E_GREMLIN = 10
    }

    public enum E_UPGRADE_TYPE
    {
    }

    public enum EnemyType
    {
        SKELETON,
        APOLLO_WOLF,
        WOLF,
        TIGER,
        TIGER_BOSS,
        FOX_THIEF,
        SUCCUBUS,
        KNIGHT,
        SCORPION,
        SPIRIT,
        EVIL_SCROLL,
        VAMPIRE
    }

    public enum WeatherTypes
    {
        DUST,
        SNOW,
        DROUGHT
    }
}
