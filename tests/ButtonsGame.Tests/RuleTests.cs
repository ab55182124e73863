/*
 * Checks the game's rules by calling the classes directly: challenge awards and the order they are
 * queued in, stat tracking, saving, loading and merging with the device, start and extra lives,
 * the champions page count, GameObject's scale animations and the high score table. Private state
 * is reached by name through R. GameplayScreen objects are built uninitialized with just the
 * fields their rule methods read, so no graphics or running game is needed. Save tests work on a
 * device opened under the test's storage folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace ButtonsGame.Tests
{
    /// <summary>The game's rules, on the classes themselves (no running game).</summary>
    public class RuleTests : GameTest
    {
        static List<int> Queued(ChallengeManager manager)
        {
            // The copy keeps the queue's order, so it lists completed challenges oldest first.
            return R.Get<Queue<int>>(manager, "completedChallenges").ToList();
        }

        /// <summary>A manager with no game; never loaded, so it must not unload when finalized.</summary>
        static ChallengeManager NewManager()
        {
            ChallengeManager manager = new ChallengeManager(null);
            GC.SuppressFinalize(manager);
            return manager;
        }

        static ChallengeType Challenge(SaveData data, int number)
        {
            // Challenge numbers map to the ChallengeN properties by name, so 1 to 12 are read the
            // same way.
            return (ChallengeType)typeof(SaveData).GetProperty("Challenge" + number).GetValue(data);
        }

        [Fact]
        public void Challenges_EachAwardedOnlyWhenItsConditionHolds()
        {
            // Each case: the challenge, a save and level and lives that just meet it, and a near miss.
            var cases = new (int Number, Func<SaveData> Data, int Level, int Lives, Func<SaveData> MissData, int MissLevel, int MissLives)[]
            {
                (1, () => new SaveData { Difficulty = DifficultyType.Easy }, 4, 0, () => new SaveData { Difficulty = DifficultyType.Easy }, 5, 0),
                (2, () => new SaveData { Mode = ModeType.Blackout, Difficulty = DifficultyType.Legend }, 20, 1, () => new SaveData { Mode = ModeType.Blackout, Difficulty = DifficultyType.Hero }, 20, 1),
                (3, () => new SaveData(), 2, 7, () => new SaveData(), 2, 6),
                (4, () => new SaveData { Mode = ModeType.Blackout }, 10, 1, () => new SaveData(), 10, 1),
                (5, () => new SaveData { Level5CountBlackout = 20 }, 2, 1, () => new SaveData { Level5CountBlackout = 19 }, 2, 1),
                (6, () => new SaveData { Level10Count = 20 }, 2, 1, () => new SaveData { Level10Count = 21 }, 2, 1),
                (7, () => new SaveData { Level20Count = 10 }, 2, 1, () => new SaveData { Level20Count = 9 }, 2, 1),
                (8, () => new SaveData { Difficulty = DifficultyType.Normal }, 15, 1, () => new SaveData { Difficulty = DifficultyType.Normal }, 14, 1),
                (9, () => new SaveData { Difficulty = DifficultyType.Hero }, 30, 1, () => new SaveData { Difficulty = DifficultyType.Normal }, 30, 1),
            };
            foreach (var c in cases)
            {
                // Fresh managers keep each case's queue to that case alone, so a near miss must
                // leave both the flag at No and the queue empty.
                ChallengeManager manager = NewManager();
                SaveData data = manager.CheckChallenges(c.Data(), c.Level, c.Lives);
                Assert.True(Challenge(data, c.Number) == ChallengeType.Yes, "challenge " + c.Number);
                Assert.Equal(new[] { c.Number }, Queued(manager));

                ChallengeManager missed = NewManager();
                SaveData miss = missed.CheckChallenges(c.MissData(), c.MissLevel, c.MissLives);
                Assert.True(Challenge(miss, c.Number) == ChallengeType.No, "challenge " + c.Number + " near miss");
                Assert.Empty(Queued(missed));
            }

            ChallengeManager trial = NewManager();
            // Challenge 11 needs Level4Count 2 at level 3. Challenge 12 needs Blackout at level 4
            // but not 5, and fails in the default mode. Challenge 10 needs 2010 buttons, so 2009
            // falls short.
            Assert.Equal(ChallengeType.Yes, trial.CheckTrialChallenges(new SaveData { Level4Count = 2 }, 3).Challenge11);
            Assert.Equal(ChallengeType.No, trial.CheckTrialChallenges(new SaveData { Level4Count = 1 }, 3).Challenge11);
            Assert.Equal(ChallengeType.Yes, trial.CheckTrialChallenges(new SaveData { Mode = ModeType.Blackout }, 4).Challenge12);
            Assert.Equal(ChallengeType.No, trial.CheckTrialChallenges(new SaveData { Mode = ModeType.Blackout }, 5).Challenge12);
            Assert.Equal(ChallengeType.No, trial.CheckTrialChallenges(new SaveData(), 4).Challenge12);
            Assert.Equal(ChallengeType.Yes, trial.CheckButtonCountChallenge(new SaveData(), 2010).Challenge10);
            Assert.Equal(ChallengeType.No, trial.CheckButtonCountChallenge(new SaveData(), 2009).Challenge10);
            // Only the three successful checks queue anything, in the order they were made.
            Assert.Equal(new[] { 11, 12, 10 }, Queued(trial));
        }

        [Fact]
        public void Challenges_AwardedOnceOnly_QueuedInOrder()
        {
            ChallengeManager manager = NewManager();
            SaveData data = new SaveData { Difficulty = DifficultyType.Easy, Level10Count = 20, Level20Count = 10 };
            // At level 3 with no lives on Easy, and with both level counters at their thresholds,
            // challenges 1, 6 and 7 are won. The trial check at level 3 wins nothing until
            // Level4Count reaches 2 and level 4 is checked.
            data = manager.CheckChallenges(data, 3, 0);
            data = manager.CheckTrialChallenges(data, 3);
            data.Level4Count = 2;
            data = manager.CheckTrialChallenges(data, 4);
            Assert.Equal(new[] { 1, 6, 7, 11 }, Queued(manager));

            // Repeating checks whose challenges are already won queues nothing new. Challenge 10
            // is queued once, though both counts clear 2010.
            manager.CheckChallenges(data, 3, 0);
            manager.CheckTrialChallenges(data, 4);
            manager.CheckButtonCountChallenge(data, 5000);
            manager.CheckButtonCountChallenge(data, 6000);
            Assert.Equal(new[] { 1, 6, 7, 11, 10 }, Queued(manager));
        }

        [Fact]
        public void Stats_BestLevelsPerDifficultyAndModeCountersAndDeaths()
        {
            StatManager stats = new StatManager();
            foreach (DifficultyType difficulty in Enum.GetValues(typeof(DifficultyType)))
            {
                foreach (ModeType mode in Enum.GetValues(typeof(ModeType)))
                {
                    SaveData data = new SaveData { Difficulty = difficulty, Mode = mode, HighScoreBlackout = 15 };
                    // Tracking 12 then 8 leaves 12, so a lower score never replaces a better one.
                    stats.TrackHighScoreStats(data, 12);
                    stats.TrackHighScoreStats(data, 8);
                    var best = new Dictionary<string, int>
                    {
                        { "HighScoreEasy", 0 }, { "HighScoreNormal", 0 }, { "HighScoreHero", 0 }, { "HighScoreLegend", 0 },
                        { "HighScoreVisible", 0 }, { "HighScoreBlackout", 15 },
                    };
                    // Only the fields for the current difficulty and mode should rise. For
                    // example, Hero with Blackout gives HighScoreHero 12 and HighScoreBlackout
                    // max(12, 15) = 15, with the rest still 0.
                    best["HighScore" + difficulty] = 12;
                    best["HighScore" + mode] = Math.Max(12, best["HighScore" + mode]);
                    foreach (var pair in best)
                        Assert.True(pair.Value == (int)typeof(SaveData).GetProperty(pair.Key).GetValue(data), pair.Key + " for " + difficulty + " " + mode);
                }
            }

            SaveData counts = new SaveData();
            // Each counter counts only its exact level: 10 adds to Level10Count but 11 does not.
            // Level5CountBlackout stays 0 until the mode is Blackout.
            foreach (int level in new[] { 4, 5, 10, 11, 20, 3 })
            {
                stats.TrackProgressiveStats(counts, level);
                stats.TrackTrialStat(counts, level);
            }
            Assert.Equal((0, 1, 1, 1), (counts.Level5CountBlackout, counts.Level10Count, counts.Level20Count, counts.Level4Count));
            counts.Mode = ModeType.Blackout;
            stats.TrackProgressiveStats(counts, 5);
            Assert.Equal(1, counts.Level5CountBlackout);

            stats.TrackGeneratedBackgroundButtons(counts, 500);
            stats.TrackGeneratedBackgroundButtons(counts, 300);
            // A lower count does not replace the stored 500.
            Assert.Equal(500, counts.GeneratedBackgroundButtons);
            stats.TrackNumTimesDied(counts);
            stats.TrackNumTimesDied(counts);
            Assert.Equal(2, counts.TimesDied);
        }

        [Fact]
        public void SaveLoad_FirstLoadCreatesTheFile_SavedDataLoadsBack()
        {
            StorageDevice device = StorageDevice.Open();
            string file = Path.Combine(StorageDir, "Buttons Save", "GameData.xml");
            // StorageDir starts empty, so the first load must create GameData.xml with defaults:
            // high score 0 and Normal difficulty.
            Assert.False(File.Exists(file));
            SaveData first = SaveLoadManager.LoadGameData(device);
            Assert.True(File.Exists(file));
            Assert.Equal(0, first.HighScore);
            Assert.Equal(DifficultyType.Normal, first.Difficulty);

            // 5000000000 is beyond int's range, so the round trip shows the count is kept as a
            // long.
            SaveLoadManager.SaveGameData(new SaveData { HighScore = 7, Mode = ModeType.Blackout, Challenge4 = ChallengeType.Yes, GeneratedBackgroundButtons = 5000000000 }, device);
            SaveData loaded = SaveLoadManager.LoadGameData(device);
            Assert.Equal((7, ModeType.Blackout, ChallengeType.Yes, 5000000000L),
                (loaded.HighScore, loaded.Mode, loaded.Challenge4, loaded.GeneratedBackgroundButtons));
        }

        [Fact]
        public void SaveLoad_CompareAndUpdateWithSave_KeepsTheLargerAndTheYes()
        {
            StorageDevice device = StorageDevice.Open();
            SaveData saved = new SaveData { Difficulty = DifficultyType.Legend };
            SaveData current = new SaveData { Difficulty = DifficultyType.Hero };
            var numbers = typeof(SaveData).GetProperties().Where(p => p.PropertyType == typeof(int) || p.PropertyType == typeof(long)).ToList();
            // The count of 13 numeric properties guards the loop. A property added to SaveData
            // changes the count and fails here.
            Assert.Equal(13, numbers.Count);
            for (int i = 0; i < numbers.Count; i++)
            {
                // Half the counters are larger on the device, half in memory.
                numbers[i].SetValue(i % 2 == 0 ? saved : current, Convert.ChangeType(100 + i, numbers[i].PropertyType));
                numbers[i].SetValue(i % 2 == 0 ? current : saved, Convert.ChangeType(i, numbers[i].PropertyType));
            }
            for (int n = 1; n <= 12; n++)
            {
                // Yes on the device, Yes in memory, or No on both.
                if (n % 3 == 0) typeof(SaveData).GetProperty("Challenge" + n).SetValue(saved, ChallengeType.Yes);
                if (n % 3 == 1) typeof(SaveData).GetProperty("Challenge" + n).SetValue(current, ChallengeType.Yes);
            }
            SaveLoadManager.SaveGameData(saved, device);

            SaveData merged = SaveLoadManager.CompareAndUpdateWithSave(current, device);

            for (int i = 0; i < numbers.Count; i++)
                Assert.True(Convert.ToInt64(numbers[i].GetValue(merged)) == 100 + i, numbers[i].Name);
            for (int n = 1; n <= 12; n++)
                Assert.True(Challenge(merged, n) == (n % 3 == 2 ? ChallengeType.No : ChallengeType.Yes), "Challenge" + n);
            // Difficulty is a choice, not a score, so the merge takes it from memory (Hero), not
            // the device (Legend).
            Assert.Equal(DifficultyType.Hero, merged.Difficulty);
        }

        static object Play(DifficultyType difficulty, int level = 1, int lives = 0)
        {
            // GetUninitializedObject skips the constructor, so only the three fields set here hold
            // values for the rule methods.
            object play = RuntimeHelpers.GetUninitializedObject(typeof(GameplayScreen));
            R.Set(play, "saveData", new SaveData { Difficulty = difficulty });
            R.Set(play, "gameLevel", level);
            R.Set(play, "gameLives", lives);
            return play;
        }

        [Fact]
        public void Gameplay_StartLivesAndExtraLivesPerDifficulty()
        {
            var startLives = new Dictionary<DifficultyType, int>
            {
                { DifficultyType.Easy, 5 }, { DifficultyType.Normal, 3 }, { DifficultyType.Hero, 1 }, { DifficultyType.Legend, 1 },
            };
            foreach (var pair in startLives)
                Assert.Equal(pair.Value, (int)R.Call(Play(pair.Key), "CalculateStartLives"));

            foreach (DifficultyType difficulty in startLives.Keys)
            {
                for (int level = 5; level <= 110; level += 5)
                {
                    object play = Play(difficulty, level);
                    R.Call(play, "AddExtraLives");
                    // Extra lives come only on multiples of 10 up to 100, never on Legend. Easy
                    // gets level / 10, others 1. For example, Easy at 30 gains 3, Hero at 30 gains
                    // 1, and Easy at 110 or Normal at 25 gain nothing.
                    int expected = level % 10 != 0 || level > 100 || difficulty == DifficultyType.Legend ? 0
                        : difficulty == DifficultyType.Easy ? level / 10 : 1;
                    Assert.True(expected == R.Get<int>(play, "gameLives"), difficulty + " level " + level);
                }
            }
        }

        [Fact]
        public void Champions_PageCountFollowsTheScores()
        {
            // The test relies on constructing a component to fill HighscoreComponent.Global, which
            // the menu reads below.
            new HighscoreComponent(null, null, "Buttons Save");
            // Ten scores fit a page, with at least one page: 0 → 1, 11 → 2, 25 → 3, 100 → 10.
            foreach (var (scores, pages) in new[] { (0, 1), (1, 1), (10, 1), (11, 2), (25, 3), (100, 10) })
            {
                R.Set(HighscoreComponent.Global, "highscores",
                    Enumerable.Range(0, scores).Select(n => new Highscore { Score = 100 - n, Gamer = "g", Message = "" }).ToList());
                Assert.True(pages == R.Get<int>(new ChampionsMenuScreen(null), "numPages"), scores + " scores");
            }
        }

        [Fact]
        public void GameObject_InflateGrowsBackInSteps_PulseTurnsAtEachEnd()
        {
            GameObject button = new GameObject(null, Vector2.Zero, 0.4f, true, "A");
            button.InitializeInflateScale(0.2f, 0.4f);
            Assert.Equal(0.2f, button.scale);
            List<float> inflate = new List<float>();
            for (int i = 0; i < 12; i++) { button.CheckInflate(); inflate.Add(button.scale); }
            // Inflating starts at 0.2 and grows 0.02 a call until it holds at 0.4. Values are
            // rounded because float sums drift.
            Assert.Equal(new[] { 0.22, 0.24, 0.26, 0.28, 0.30, 0.32, 0.34, 0.36, 0.38, 0.40, 0.40, 0.40 },
                inflate.Select(f => Math.Round(f, 4)));

            button.InitializeChangingScale(0.05f, 0.1f);
            Assert.Equal(0.05f, button.scale);
            List<float> pulse = new List<float>();
            for (int i = 0; i < 8; i++) { button.SetNextChangingScale(0.02f); pulse.Add(button.scale); }
            // Pulsing moves 0.02 a call between 0.05 and 0.1. 0.09 + 0.02 is held at 0.10 and
            // turns down, and 0.06 - 0.02 is held at 0.05 and turns up again.
            Assert.Equal(new[] { 0.07, 0.09, 0.10, 0.08, 0.06, 0.05, 0.07, 0.09 }, pulse.Select(f => Math.Round(f, 4)));
        }

        [Fact]
        public void Highscores_BestFirstAfterEqualOnes_AtMost100_KeptAcrossAReload()
        {
            // Player one is signed in so entries carry a gamer name, which is the user name of the
            // account running the tests.
            Guide.ShowSignIn(1, false);
            List<int> told = new List<int>();
            HighscoreComponent table = new HighscoreComponent(null, (sender, best) => told.Add(best.Score), "Buttons Save");
            table.setHighscoreDevice(StorageDevice.Open());
            foreach (var (score, tag) in new[] { (5, "a"), (9, "b"), (5, "c"), (1, "d"), (9, "e") })
                table.SetNewScore(PlayerIndex.One, score, tag);
            Highscore[] places = new Highscore[100];
            Assert.Equal(5, table.GetHighscores(places));
            // Higher scores come first, and equal scores keep the order they came in: b before e,
            // a before c.
            Assert.Equal(new[] { "b", "e", "a", "c", "d" }, places.Take(5).Select(h => h.Message));
            Assert.Equal(Environment.UserName, places[0].Gamer);
            // The callback gets the table's best after each entry, so it reports 5, then 9 from
            // the second entry on.
            Assert.Equal(new[] { 5, 9, 9, 9, 9 }, told);

            for (int i = 0; i < 96; i++)
                table.SetNewScore(PlayerIndex.One, 3, "f");
            Assert.Equal(100, table.GetHighscores(places));
            Assert.Equal(3, places[99].Score);   // the 1 fell off the end
            table.SetNewScore(PlayerIndex.One, 2, "g");
            // A 2 is below every place, so it is not entered and the callback stays at 101 calls.
            Assert.Equal(101, told.Count);       // a score below every place is not entered
            table.SetNewScore(PlayerIndex.One, 4, "h");
            Assert.Equal(100, table.GetHighscores(places));
            // The 4 lands fifth, after 9, 9, 5 and 5, and pushes one 3 off the end.
            Assert.Equal("h", places[4].Message);
            Assert.DoesNotContain(places, h => h.Message == "g" || h.Message == "d");

            HighscoreComponent reloaded = new HighscoreComponent(null, null, "Buttons Save");
            reloaded.setHighscoreDevice(StorageDevice.Open());
            Highscore[] again = new Highscore[100];
            Assert.Equal(100, reloaded.GetHighscores(again));
            // A new component on the same device reads back the same 100 entries, in the same
            // order.
            Assert.Equal(places.Select(h => (h.Score, h.Gamer, h.Message)), again.Select(h => (h.Score, h.Gamer, h.Message)));
        }
    }
}
