/*
 * Drives the Main Menu and its sub-screens by key presses, then checks what each screen shows and
 * what reaches the save file. Some tests first play through gameplay, so the menus read stats,
 * challenges and scores that play left behind. Trial mode, seeded save data and a signed-in gamer
 * set up each case before or during the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ButtonsGame.Tests
{
    /// <summary>The screens of the Main Menu, and what play leaves for them.</summary>
    public class MenuTests : GameTest
    {
        [Fact]
        public void Stats_TrackedInPaidPlay_SavedAndShown()
        {
            // Paid mode, since the asserts below show stats recorded; the default set up by
            // GameTest is trial.
            SetTrial(false);
            Run(Script());

            IEnumerable Script()
            {
                // Clears level 1, then answers a wrong button on level 2: one death, and level 2
                // as the best reached on the default Normal difficulty.
                yield return ToGameplay();
                yield return PlayLevel();
                yield return UntilPlayersTurn();
                yield return Answer(WrongKey());
                yield return QuitToMainMenu();

                SaveData saved = Saved();
                // Normal and Visible hold 2, while Easy, never played, stays 0.
                Assert.Equal(2, saved.HighScoreNormal);
                Assert.Equal(2, saved.HighScoreVisible);
                Assert.Equal(0, saved.HighScoreEasy);
                Assert.Equal(1, saved.TimesDied);
                Assert.True(saved.GeneratedBackgroundButtons > 0);

                // Each stats row reads "(value) -- label", and row i holds stat i + 1, so Stat5 is
                // rows[4].
                yield return Choose(Resource.Stats);
                yield return UntilTop<StatsMenuScreen>();
                List<string> rows = Entries((MenuScreen)Top);
                Assert.Equal("(2) -- " + Resource.Stat5, rows[4]);
                Assert.Equal("(2) -- " + Resource.Stat8, rows[7]);
                Assert.Equal("(1) -- " + Resource.Stat10, rows[9]);
                Assert.Equal("(" + saved.GeneratedBackgroundButtons + ") -- " + Resource.Stat11, rows[10]);
                Assert.Equal("(0) -- " + Resource.Stat4, rows[3]);
            }
        }

        [Fact]
        public void Challenges_AwardedWithBanner_SavedAndShown()
        {
            // Level 4 reached once before; reaching it again completes challenge 11.
            Seed(new SaveData { Level4Count = 1 });
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                // Three cleared levels take the game from level 1 to level 4, the second time
                // level 4 is reached given the seed.
                for (int level = 1; level < 4; level++)
                    yield return PlayLevel();
                Assert.Equal(4, Level);
                Assert.Equal(ChallengeType.Yes, PlayData.Challenge11);
                // The challenge manager's description text is read to tell that the banner for
                // challenge 11 is showing.
                yield return Until(() => R.Get<string>(Game.challengeManager, "challengeDescription") == Resource.Challenge11,
                    "the challenge banner");
                yield return QuitToMainMenu();
                Assert.Equal(ChallengeType.Yes, Saved().Challenge11);

                yield return Choose(Resource.Challenges);
                yield return UntilTop<ChallengesMenuScreen>();
                List<string> rows = Entries((MenuScreen)Top);
                // Rows are in challenge order, so challenge n sits at rows[n - 1]; only 11 is
                // awarded.
                Assert.Equal("(Yes) -- " + Resource.Challenge11, rows[10]);
                Assert.Equal("(No) -- " + Resource.Challenge12, rows[11]);
                Assert.Equal("(No) -- " + Resource.Challenge1, rows[0]);
            }
        }

        /// <summary>Each option: its label and the values it goes through, from the first.</summary>
        static readonly (string Label, Type Values)[] options =
        {
            (Resource.OptionDifficulty, typeof(DifficultyType)), (Resource.OptionMode, typeof(ModeType)),
            (Resource.OptionAvatar, typeof(AvatarType)), (Resource.OptionAvatarPosition, typeof(AvatarPositionType)),
            (Resource.OptionMusic, typeof(MusicType)), (Resource.OptionControllerRumble, typeof(ControllerRumbleType)),
            (Resource.OptionBackgroundColor, typeof(ColorType)), (Resource.OptionBackMeshColor, typeof(ColorType)),
            (Resource.OptionFrontMeshColor, typeof(ColorType)), (Resource.OptionBackMeshType, typeof(MeshType)),
            (Resource.OptionFrontMeshType, typeof(MeshType)),
        };

        [Fact]
        public void Options_EachSettingCyclesAndWraps_BackSaves_ReopenedShowsThem()
        {
            SetTrial(false);
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Choose(Resource.Options);
                yield return UntilTop<OptionsMenuScreen>();
                MenuScreen menu = (MenuScreen)Top;
                // The option entries are in the same order as the options array, and fresh save
                // data starts each one on its enum's first name.
                for (int i = 0; i < options.Length; i++)
                {
                    string[] values = Enum.GetNames(options[i].Values);
                    Assert.Equal(options[i].Label + values[0], Entries(menu)[i]);
                    // Every value in turn, back to the first, then one more: each ends on its second.
                    for (int press = 1; press <= values.Length + 1; press++)
                    {
                        yield return Choose(options[i].Label);
                        // For an enum of 4 names, presses 1 to 5 show names 1, 2, 3, 0 and 1, so
                        // the wrap is seen and the last press leaves the second name.
                        Assert.Equal(options[i].Label + values[press % values.Length], Entries(menu)[i]);
                    }
                }
                yield return Choose(Resource.Back);
                yield return UntilTop<MainMenuScreen>();

                SaveData saved = Saved();
                // Each saved value is the second name of its enum, as the loop left it.
                Assert.Equal(DifficultyType.Hero, saved.Difficulty);
                Assert.Equal(ModeType.Blackout, saved.Mode);
                Assert.Equal(MusicType.Track1, saved.Music);
                Assert.Equal(ColorType.White, saved.FrontMeshColor);
                Assert.Equal(MeshType.Type1, saved.BackMeshType);

                yield return Choose(Resource.Options);
                yield return UntilTop<OptionsMenuScreen>();
                // Reopening must show every option on its second name, followed by Back as the
                // last entry.
                Assert.Equal(options.Select(o => o.Label + Enum.GetNames(o.Values)[1]).Concat(new[] { Resource.Back }),
                    Entries((MenuScreen)Top));
            }
        }

        [Fact]
        public void Options_InTrial_DifficultyStaysNormal()
        {
            // Left in trial mode: two presses on Difficulty must not move it off Normal, on screen
            // or in the file.
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Choose(Resource.Options);
                yield return UntilTop<OptionsMenuScreen>();
                yield return Choose(Resource.OptionDifficulty);
                yield return Choose(Resource.OptionDifficulty);
                Assert.Equal(Resource.OptionDifficulty + DifficultyType.Normal, Entries((MenuScreen)Top)[0]);
                yield return Choose(Resource.Back);
                yield return UntilTop<MainMenuScreen>();
                Assert.Equal(DifficultyType.Normal, Saved().Difficulty);
            }
        }

        [Fact]
        public void Champions_BestFirst_NextAndPreviousTenWrap()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                // Scores are set only once the global high score component is this game's and has
                // its storage device.
                yield return Until(() => HighscoreComponent.Global == Game.hsc && Game.isHighscoreComponentDeviceSet, "the high scores");
                Guide.ShowSignIn(1, false);
                string gamer = Gamer.SignedInGamers[PlayerIndex.One].Gamertag;
                // 25 finished games, in no order.
                foreach (int score in Enumerable.Range(1, 25).OrderBy(n => (n * 7) % 25))
                    HighscoreComponent.Global.SetNewScore(PlayerIndex.One, score, " #" + score);

                yield return Choose(Resource.Champions);
                yield return UntilTop<ChampionsMenuScreen>();
                MenuScreen menu = (MenuScreen)Top;
                // The first two entries are headers; the next ten are the ranked rows.
                Func<List<string>> rows = () => Entries(menu).Skip(2).Take(10).ToList();
                // Place p holds score 26 - p, so place 1 shows level 25; places 26 to 30 show "Not
                // set", as the third page starts at 21.
                Func<int, string> row = place => place <= 25
                    ? place + " -- Level " + (26 - place) + " -- [ " + gamer + " #" + (26 - place) + " ]"
                    : place + " -- Not set --";
                Func<int, List<string>> page = first => Enumerable.Range(first, 10).Select(row).ToList();

                Assert.Equal(page(1), rows());
                // Next from 21 wraps to 1; the Previous loop below goes from 1 back to 21, then to
                // 11.
                foreach (int first in new[] { 11, 21, 1 })
                {
                    yield return Choose(Resource.Next10);
                    Assert.Equal(page(first), rows());
                }
                foreach (int first in new[] { 21, 11 })
                {
                    yield return Choose(Resource.Previous10);
                    Assert.Equal(page(first), rows());
                }
            }
        }

        [Fact]
        public void Credits_NextAndPreviousPageWrap()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Choose(Resource.Credits);
                yield return UntilTop<CreditsMenuScreen>();
                MenuScreen menu = (MenuScreen)Top;
                // Entry 3 holds the page text; two pages, so both Next and Previous wrap to the
                // other page.
                Assert.Equal(Resource.Credits_1, Entries(menu)[3]);
                yield return Choose(Resource.NextPage);
                Assert.Equal(Resource.Credits_2, Entries(menu)[3]);
                yield return Choose(Resource.NextPage);
                Assert.Equal(Resource.Credits_1, Entries(menu)[3]);
                yield return Choose(Resource.PreviousPage);
                Assert.Equal(Resource.Credits_2, Entries(menu)[3]);
                yield return Choose(Resource.Back);
                yield return UntilTop<MainMenuScreen>();
            }
        }

        [Fact]
        public void Purchase_InTrial_ConfirmsShowsMarketplaceAndStaysTrial()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Choose(Resource.Purchase);
                yield return UntilTop<MessageBoxScreen>();
                Assert.Equal(Resource.ConfirmMarketplace, R.Get<string>(Top, "message"));
                // Enter confirms the message box, which leads through the profile sign-in screen
                // to the marketplace.
                yield return Press(Keys.Enter);
                yield return UntilTop<MainMenuScreen>();
                // The sign-in screen is gone by now, so it is found among the screens seen, and
                // exactly one must have been shown.
                ProfileSignInScreen signIn = SeenScreens.OfType<ProfileSignInScreen>().Single();
                Assert.True(R.Get<bool>(signIn, "haveShownMarketplace"));
                // The game stays in trial mode, so the Main Menu still offers Purchase.
                Assert.True(Guide.IsTrialMode);
                Assert.Contains(Resource.Purchase, Entries((MenuScreen)Top));
            }
        }
    }
}
