/*
 * Declares the profile interface that GameController.Profile returns, covering the cursor setting,
 * bonus and equipment checks, per-level equipment collection and named flags.
 */
namespace game
{
    /// <summary>
    /// The player's profile as the game reads it; CProfileManager implements it.
    /// </summary>
    public interface IPlayerProfile
    {
        bool IsSystemCursor { get; }

        CommonGameData CommonGameData { get; }

        /// <summary>
        /// The equipment members take an EquipmentBonuses value, and its None member is a valid
        /// argument too.
        /// </summary>
        void SetEquipmentCollect(EquipmentBonuses type);

        bool IsBonusActive(BonusTypes type);

        bool isEquipmentActive(EquipmentBonuses type);

        bool CheckAchivmentDonRepeat(int currentLevel);

        bool IsHaveEquipment(EquipmentBonuses type);

        void ActiveEquipmentBonus(EquipmentBonuses type);

        void DisActiveEquipmentBonus(EquipmentBonuses type);

        bool isCollectEquipmentForLevel(int level);

        void SetCollectEquipmentLevel(int level);

        bool HasFlag(string flagName);

        void SetFlag(string flagName);
    }
}
