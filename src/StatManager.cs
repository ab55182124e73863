/*
 * Updates counters and best levels inside a SaveData record and hands it back, one method per kind
 * of statistic. Each method changes only the fields its rule matches and then returns saveData, so
 * callers pick up the result from the return value. The methods share no state and need no call
 * order. They read the Mode and Difficulty already stored on saveData to decide which fields
 * apply.
 */
#region Using Statements
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// Holds no fields, so one instance can serve every caller.
    /// </summary>
    public class StatManager
    {
        /// <summary>
        /// Sets the Level4 count.
        /// <param name="saveData">The save data that is provided.</param>
        /// <param name="level">The level.</param>
        /// </summary>
        public SaveData TrackTrialStat(SaveData saveData, int level)
        {
            // Only exactly level 4 counts; level 3 or 5 leaves Level4Count unchanged.
            if (level == 4)
            {
                saveData.Level4Count = saveData.Level4Count + 1;
            }

            return saveData;
        }

        /// <summary>
        /// Sets the Level 5, 10 and 20 count.
        /// <param name="saveData">The save data that is provided.</param>
        /// <param name="level">The level.</param>
        /// </summary>
        public SaveData TrackProgressiveStats(SaveData saveData, int level)
        {
            // Level 5 is counted only in Blackout mode, while levels 10 and 20 below count in any
            // mode; a level such as 11 matches nothing and changes nothing.
            if (level == 5 && saveData.Mode.Equals(ModeType.Blackout))
            {
                saveData.Level5CountBlackout = saveData.Level5CountBlackout + 1;
            }

            if (level == 10)
            {
                saveData.Level10Count = saveData.Level10Count + 1;
            }

            if (level == 20)
            {
                saveData.Level20Count = saveData.Level20Count + 1;
            }

            return saveData;
        }

        /// <summary>
        /// Sets the high scores.
        /// <param name="saveData">The save data that is provided.</param>
        /// <param name="level">The level.</param>
        /// </summary>
        public SaveData TrackHighScoreStats(SaveData saveData, int level)
        {
            // Difficulty and mode are checked independently, so one call can raise two records.
            // Example: Hero difficulty, Blackout mode, level 12, HighScoreHero 10 and
            // HighScoreBlackout 15 sets HighScoreHero to 12 and leaves HighScoreBlackout at 15. A
            // tie rewrites the same value.
            if (saveData.Difficulty.Equals(DifficultyType.Easy) && level >= saveData.HighScoreEasy)
            {
                saveData.HighScoreEasy = level;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Normal) && level >= saveData.HighScoreNormal)
            {
                saveData.HighScoreNormal = level;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Hero) && level >= saveData.HighScoreHero)
            {
                saveData.HighScoreHero = level;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Legend) && level >= saveData.HighScoreLegend)
            {
                saveData.HighScoreLegend = level;
            }

            if (saveData.Mode.Equals(ModeType.Visible) && level >= saveData.HighScoreVisible)
            {
                saveData.HighScoreVisible = level;
            }

            if (saveData.Mode.Equals(ModeType.Blackout) && level >= saveData.HighScoreBlackout)
            {
                saveData.HighScoreBlackout = level;
            }

            return saveData;
        }

        /// <summary>
        /// Sets the amount of generated background buttons.
        /// <param name="saveData">The save data that is provided.</param>
        /// <param name="num">The amount of buttons.</param>
        /// </summary>
        public SaveData TrackGeneratedBackgroundButtons(SaveData saveData, long num)
        {
            // Keeps the largest count seen rather than a running total: with 500 stored, passing
            // 300 leaves 500 and passing 800 stores 800.
            if (num >= saveData.GeneratedBackgroundButtons)
            { 
                saveData.GeneratedBackgroundButtons = num;
            }

            return saveData;
        }

        /// <summary>
        /// Sets the amount of times you've died.
        /// <param name="saveData">The save data that is provided.</param>
        /// </summary>
        public SaveData TrackNumTimesDied(SaveData saveData)
        {
            // Adds one on every call with no condition, so each call counts as exactly one death.
            saveData.TimesDied = saveData.TimesDied + 1;
            return saveData;
        }
    }
}
