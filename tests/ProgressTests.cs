/*
 * Tests the progress each profile keeps through Profiles: difficulty, int params and flags, level
 * stats and the total score, bonuses, awards, collectables and equipment. Most tests start from a
 * fresh profile and check the rules between calls. The first one stores one of everything and
 * reads it all back after Restart.
 */
using System.Linq;
using game;
using Xunit;

public class ProgressTests : GameTest
{
    void StartWithProfile()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
    }

    /// <summary>
    /// Each call writes a new LevelStatistics that holds only BestScore, so it replaces whatever
    /// the level held before.
    /// </summary>
    void ScoreOnLevel(int level, int score) => Profiles.SetLevelStats(level, new LevelStatistics(level) { BestScore = score });

    [Fact]
    public void ProgressIsKeptInTheProfileFileAcrossRuns()
    {
        StartWithProfile();
        Profiles.SetDifficulty(DIFFICULTY_NAMES.HARD);
        Profiles.SetIntParam("coins", 7);
        ScoreOnLevel(2, 300);
        Profiles.ActivateBonus((BonusTypes)4);
        Profiles.SetAwardCompleted(AwardType.ALL_BONUSES);
        Profiles.AddCollectable((AwardCollectableType)1, 2);
        ((IPlayerProfile)Profiles).SetEquipmentCollect((EquipmentBonuses)3);
        Profiles.ActiveEquipmentBonus((EquipmentBonuses)3);
        Profiles.SetCollectEquipmentLevel(2);
        // The first call records the equipment in use, so after Restart the same equipment reads
        // false.
        Profiles.CheckAchivmentDonRepeat(2);
        Profiles.GetColoringLevelsData()["map"] = "blue";

        Restart();
        Assert.Equal(DIFFICULTY_NAMES.HARD, Profiles.Difficulty);
        Assert.Equal(7, Profiles.GetIntParam("coins"));
        Assert.Equal(300, Profiles.GetLevelStats(2).BestScore);
        Assert.Equal(300, Profiles.TotalScore);
        Assert.True(Profiles.IsBonusActive((BonusTypes)4));
        Assert.True(Profiles.IsAwardCompleted(AwardType.ALL_BONUSES));
        Assert.Equal(2, Profiles.GetCollectable((AwardCollectableType)1));
        Assert.True(Profiles.IsHaveEquipment((EquipmentBonuses)3) && Profiles.isEquipmentActive((EquipmentBonuses)3));
        Assert.True(Profiles.isCollectEquipmentForLevel(2));
        Assert.False(Profiles.CheckAchivmentDonRepeat(2));
        Assert.Equal("blue", Profiles.GetColoringLevelsData()["map"]);
    }

    [Fact]
    public void EachDifficultyHasItsOwnProgress()
    {
        StartWithProfile();
        int changes = 0;
        Profiles.OnUserDifficultyChanged.AddListener(() => changes++);
        Profiles.SetFlag("intro");
        Profiles.SetDifficulty(DIFFICULTY_NAMES.EASY);
        Profiles.SetDifficulty(DIFFICULTY_NAMES.NORMAL);
        // Only one of the two changes raises OnUserDifficultyChanged.
        Assert.Equal(1, changes);
        // The flag set at the starting difficulty is not seen under NORMAL, and it is seen again
        // once EASY is back.
        Assert.False(Profiles.IsCartoonShown("intro"));
        Profiles.SetDifficulty(DIFFICULTY_NAMES.EASY);
        Assert.True(Profiles.IsCartoonShown("intro"));
    }

    [Fact]
    public void FlagsAndIntParamsShareOneTable()
    {
        StartWithProfile();
        // An unknown param reads 0, a param set to 3 counts as a flag, and SetFlag stores 1.
        Assert.Equal(0, Profiles.GetIntParam("step"));
        Profiles.SetIntParam("step", 3);
        Assert.True(Profiles.HasFlag("step"));
        Profiles.SetFlag("step");
        Assert.Equal(1, Profiles.GetIntParam("step"));
    }

    [Fact]
    public void TheTotalScoreIsTheSumOfTheBestScores()
    {
        StartWithProfile();
        ScoreOnLevel(1, 100);
        ScoreOnLevel(2, 50);
        // The second score for level 1 replaces the first, so the total is 70 + 50 = 120. Only two
        // levels hold stats, yet asking for level 9 still returns stats numbered 9.
        ScoreOnLevel(1, 70);
        Assert.Equal(120, Profiles.TotalScore);
        Assert.Equal(2, Profiles.GetAllLevelStats().Count);
        Assert.Equal(9, Profiles.GetLevelStats(9).LevelNumber);
    }

    [Fact]
    public void ABonusIsPendingOncePastTheNextScoreLevelAndAllNineGiveTheAward()
    {
        StartWithProfile();
        // A score of exactly 20400 is not enough; 20401 passes the first score level and makes a
        // bonus pending.
        ScoreOnLevel(1, 20400);
        Assert.False(Profiles.HasPendingBonus());
        ScoreOnLevel(1, 20401);
        Assert.True(Profiles.HasPendingBonus());
        Profiles.ActivateBonus((BonusTypes)0);
        // Activating the same bonus twice raises BonusLevel only once, and taking it off and
        // putting it back on leaves BonusLevel at 1.
        Profiles.ActivateBonus((BonusTypes)0);
        Assert.Equal(1, Profiles.BonusLevel);
        Assert.False(Profiles.HasPendingBonus());

        Profiles.DisActiveBonus((BonusTypes)0);
        Assert.False(Profiles.IsBonusActive((BonusTypes)0));
        Assert.Equal(1, Profiles.BonusLevel);
        Profiles.ActivateBonus((BonusTypes)0);
        Assert.Equal((true, 1), (Profiles.IsBonusActive((BonusTypes)0), Profiles.BonusLevel));

        // With a score high enough for every bonus, bonuses 0 to 7 still leave one pending; the
        // ninth, bonus 8, completes ALL_BONUSES and leaves none.
        ScoreOnLevel(1, 2000000);
        foreach (var bonus in Enumerable.Range(1, 7))
        {
            Profiles.ActivateBonus((BonusTypes)bonus);
        }
        Assert.True(Profiles.HasPendingBonus());
        Assert.False(Profiles.IsAwardCompleted(AwardType.ALL_BONUSES));
        Profiles.ActivateBonus((BonusTypes)8);
        Assert.True(Profiles.IsAwardCompleted(AwardType.ALL_BONUSES));
        Assert.False(Profiles.HasPendingBonus());
    }

    [Fact]
    public void TheCollectorsEditionHasItsOwnScoreLevels()
    {
        StartWithProfile();
        // In collector mode the first score level is 24000, so 24000 is not enough and 24001 is.
        GameController.Instance.IsCollectorMode = true;
        ScoreOnLevel(1, 24000);
        Assert.False(Profiles.HasPendingBonus());
        ScoreOnLevel(1, 24001);
        Assert.True(Profiles.HasPendingBonus());
    }

    [Fact]
    public void CollectablesAddUpAndCanBeSet()
    {
        StartWithProfile();
        Profiles.AddCollectable((AwardCollectableType)0, 2);
        Profiles.AddCollectable((AwardCollectableType)0, 3);
        Assert.Equal(5, Profiles.GetCollectable((AwardCollectableType)0));
        // Set overwrites the sum instead of adding to it.
        Profiles.SetCollectable((AwardCollectableType)0, 1);
        Assert.Equal(1, Profiles.GetCollectable((AwardCollectableType)0));
    }

    [Fact]
    public void CollectingAll36PiecesOfEquipmentGivesTheAward()
    {
        StartWithProfile();
        IPlayerProfile profile = Profiles;
        // Range(0, 35) collects pieces 0 to 34. Collecting 0 again adds nothing, so the award
        // waits for piece 35, the 36th.
        foreach (var piece in Enumerable.Range(0, 35))
        {
            profile.SetEquipmentCollect((EquipmentBonuses)piece);
        }
        profile.SetEquipmentCollect((EquipmentBonuses)0);
        Assert.False(Profiles.IsAwardCompleted(AwardType.COLLECT_ALL_EQIPMENT));
        profile.SetEquipmentCollect((EquipmentBonuses)35);
        Assert.True(Profiles.IsAwardCompleted(AwardType.COLLECT_ALL_EQIPMENT));
    }

    [Fact]
    public void EquipmentIsActiveUntilTakenOff()
    {
        StartWithProfile();
        Assert.False(Profiles.isEquipmentActive((EquipmentBonuses)1));
        Profiles.ActiveEquipmentBonus((EquipmentBonuses)1);
        Assert.True(Profiles.isEquipmentActive((EquipmentBonuses)1));
        Profiles.DisActiveEquipmentBonus((EquipmentBonuses)1);
        Assert.False(Profiles.isEquipmentActive((EquipmentBonuses)1));
    }

    [Fact]
    public void EquipmentOfALevelIsCountedOnce()
    {
        StartWithProfile();
        Profiles.SetCollectEquipmentLevel(4);
        // A level's equipment counts only once, however often it is set.
        Profiles.SetCollectEquipmentLevel(4);
        Assert.True(Profiles.isCollectEquipmentForLevel(4));
        Assert.False(Profiles.isCollectEquipmentForLevel(5));
        Assert.Equal(1, Profiles.GetEqupmentCount());
    }

    [Fact]
    public void TheNoRepeatCheckHoldsOnlyWhenTheEquipmentDiffersFromTheFirstTime()
    {
        StartWithProfile();
        Profiles.ActiveEquipmentBonus((EquipmentBonuses)1);
        // The first call records the active equipment. The same set then gives false, adding piece
        // 2 gives true, and taking it off again gives false.
        Assert.False(Profiles.CheckAchivmentDonRepeat(3));
        Assert.False(Profiles.CheckAchivmentDonRepeat(3));
        Profiles.ActiveEquipmentBonus((EquipmentBonuses)2);
        Assert.True(Profiles.CheckAchivmentDonRepeat(3));
        Profiles.DisActiveEquipmentBonus((EquipmentBonuses)2);
        Assert.False(Profiles.CheckAchivmentDonRepeat(3));
    }
}
