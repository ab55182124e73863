/*
 * Drives the running game through scripted steps to check play: the path from the Main Menu to the
 * play screen, how turns advance levels, how lives are lost and the game ends, pausing and
 * quitting, the in-play controls, and the end of the trial at level 10. Each test passes a local
 * iterator to Run. Each yield return hands over a step, such as a key press, a menu choice or a
 * wait on a condition, or null to let the game advance, and the lines after it check the state
 * that step left behind. Private fields of the screens are read and written by name through R, so
 * the checks depend on those field names.
 */
using System;
using System.Collections;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ButtonsGame.Tests
{
    /// <summary>Playing: the turns, lives, pausing and the controls of the play screen.</summary>
    public class PlayTests : GameTest
    {
        [Fact]
        public void PlayGame_SignsInLoadsAndTheRightButtonGoesToLevel2()
        {
            // Script is a local iterator, so none of its body runs until Run starts enumerating
            // it.
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                // No one is signed in before Play Game is chosen, so the later non-null check
                // shows that choosing it brings up the sign-in.
                Assert.Null(Gamer.SignedInGamers[PlayerIndex.One]);
                yield return Choose(Resource.PlayGame);
                yield return Until(() => Gameplay != null, "the play screen", 20);
                // Skipping to the Main Menu's first appearance drops the screens that came before
                // it. The rest must be sign-in, loading and play, in that order.
                Assert.Equal(new[] { typeof(MainMenuScreen), typeof(ProfileSignInScreen), typeof(LoadingScreen), typeof(GameplayScreen) },
                    TopHistory.Skip(TopHistory.IndexOf(typeof(MainMenuScreen))));
                Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                // Loading leaves only the play screen, with no menu or background beneath it.
                Assert.Single(Screens);
                yield return UntilPlayersTurn();
                // The first turn shows a single button. Each level adds one, as the count of 2
                // after the next computer turn shows.
                Assert.Single(Sequence);
                Assert.Equal(1, Level);
                yield return PlayLevel();
                // Answering the whole sequence hands the turn back to the computer and costs
                // nothing, so Normal's 3 starting lives remain.
                Assert.Equal("ComputersTurn", State);
                Assert.Equal(3, Lives);
                yield return UntilPlayersTurn();
                Assert.Equal(2, Sequence.Count);
            }
        }

        [Fact]
        public void PlayGame_WrongButtonAndTimeOutCostLives_LastEndsTheGame_APlaysAgain()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                yield return UntilPlayersTurn();
                Assert.Equal(3, Lives);
                // A wrong button costs one life and gives the turn back to the computer without
                // ending the game.
                yield return Answer(WrongKey());
                Assert.Equal(2, Lives);
                Assert.Equal("ComputersTurn", State);

                // Normal allows 6 s from the computer's last press.
                yield return UntilPlayersTurn();
                // buttonPressedTime is read again once the life is lost, so the difference is the
                // time the player was given. For example, a press at 10.00 s and a loss at 16.05 s
                // give 6.05, inside the 6 to 6.2 range; the margin allows for the timeout landing
                // on a frame boundary.
                TimeSpan computerPressed = R.Get<TimeSpan>(Gameplay, "buttonPressedTime");
                yield return Until(() => Lives == 1, "the time to run out", 8);
                TimeSpan allowed = R.Get<TimeSpan>(Gameplay, "buttonPressedTime") - computerPressed;
                Assert.InRange(allowed.TotalSeconds, 6, 6.2);
                // Running out of time does not advance the level.
                Assert.Equal(1, Level);

                yield return UntilPlayersTurn();
                yield return Answer(WrongKey());
                // Losing the last life ends the game at once: no lives, an empty sequence, and the
                // turn text offering to play again.
                Assert.Equal(0, Lives);
                Assert.Equal("GameOver", State);
                Assert.Empty(Sequence);
                Assert.Equal(Resource.PlayAgain, R.Get<string>(Gameplay, "turn"));
                // The array has room for 100 places, the most the table keeps. The one entry
                // scores 1 for level 1, with the difficulty in its message.
                Highscore[] places = new Highscore[100];
                Assert.Equal(1, HighscoreComponent.Global.GetHighscores(places));
                Assert.Equal(1, places[0].Score);
                Assert.Contains(DifficultyType.Normal.ToString(), places[0].Message);

                // A restarts with a fresh game: 3 lives, level 1, and one button once the computer
                // has played.
                yield return Press(Keys.A);
                Assert.Equal("ComputersTurn", State);
                Assert.Equal(3, Lives);
                Assert.Equal(1, Level);
                yield return UntilPlayersTurn();
                Assert.Single(Sequence);

                // A pressed in the frame the last life's time runs out: game over, and A plays again.
                Game.IsFixedTimeStep = false;   // one update a frame from the next frame on
                TimeSpan last;
                // Frames are let through until the clock moves by something other than the fixed
                // step. That shows variable stepping is in effect, so the setup below is handled
                // by a single update.
                do { last = Now; yield return null; } while (Now - last == Game.TargetElapsedTime);
                // One life left, and the last press set back exactly Normal's 6 s, so the timeout
                // falls due in the same update that sees A held down.
                R.Set(Gameplay, "gameLives", 1);
                R.Set(Gameplay, "buttonPressedTime", Now - TimeSpan.FromSeconds(6));
                // A is set down directly on the window and left held, so the update sees the key
                // in the same frame as the timeout.
                Sdl.Key(Keys.A, true, Game.Window.Handle);
                yield return null;
                Assert.True(Keyboard.GetState().IsKeyDown(Keys.A));
                // Both things happened in that one update: the game ended and A started a new one,
                // with 3 lives and no button dealt yet.
                Assert.Equal("ComputersTurn", State);
                Assert.Equal(3, Lives);
                Assert.Empty(Sequence);
            }
        }

        [Fact]
        public void Pause_ResumesAndQuitsWithConfirmationToMainMenu_Saving()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                // The avatar side is a setting, so the later check on the saved data shows that
                // quitting stores it.
                yield return Press(Keys.Down);   // DPad down: the avatar goes left, a setting to save
                Assert.Equal(AvatarPositionType.Left, PlayData.AvatarPosition);

                yield return Press(Keys.Escape);
                yield return UntilTop<PauseMenuScreen>();
                // The pause menu covers play, which stops being active while it is shown.
                Assert.False(Gameplay.IsActive);
                Assert.Equal(new[] { Resource.ResumeGame, Resource.QuitGame }, Entries((MenuScreen)Top));
                yield return Choose(Resource.ResumeGame);
                yield return Until(() => Top is GameplayScreen && Top.IsActive, "play to resume");

                yield return Press(Keys.Escape);
                yield return UntilTop<PauseMenuScreen>();
                yield return Choose(Resource.QuitGame);
                yield return UntilTop<MessageBoxScreen>();
                // Quit asks for confirmation first. Escape cancels it back to the pause menu with
                // the play screen still alive.
                Assert.Equal(Resource.ConfirmQuitGame, R.Get<string>(Top, "message"));
                yield return Press(Keys.Escape);
                yield return UntilTop<PauseMenuScreen>();
                Assert.NotNull(Gameplay);

                yield return Choose(Resource.QuitGame);
                yield return UntilTop<MessageBoxScreen>();
                // Confirming replaces everything with the background and Main Menu. The saved data
                // then holds the avatar side and a high score of 1 for the level reached.
                yield return Press(Keys.Enter);
                yield return UntilTop<MainMenuScreen>();
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(MainMenuScreen) }, Screens.Select(s => s.GetType()));
                Assert.Equal(AvatarPositionType.Left, Saved().AvatarPosition);
                Assert.Equal(1, Saved().HighScore);

                // The dropped play's meshes, once finalized, leave the game's shared content loaded.
                SeenScreens.Clear();
                GC.Collect();
                // WaitForPendingFinalizers blocks until the finalizers queued by Collect have run,
                // so the font check below sees their effect.
                GC.WaitForPendingFinalizers();
                Assert.False(Manager.Font.Texture.IsDisposed);
            }
        }

        [Fact]
        public void Controls_DPadPanelsAndAvatarSide_Bumpers_Sticks()
        {
            // Both meshes are seeded as Type3, so the left stick can be seen to move them off the
            // saved type.
            Seed(new SaveData { FrontMeshType = MeshType.Type3, BackMeshType = MeshType.Type3 });
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                GameplayScreen play = Gameplay;
                // shown reads one of the play screen's private visibility flags by name.
                Func<string, bool> shown = name => R.Get<bool>(play, name);
                // Panels are numbered from 1, and DPad up cycles 1 → 2 → 3 → 1.
                Assert.Equal(1, R.Get<int>(play, "menuNum"));

                // DPad up steps the panels 1, 2, 3 and back to 1.
                foreach (int panel in new[] { 2, 3, 1 })
                {
                    yield return Press(Keys.Up);
                    Assert.Equal(panel, R.Get<int>(play, "menuNum"));
                }

                // Avatar on the right: DPad left hides and shows the panel, right the avatar.
                yield return Press(Keys.Left);
                Assert.False(shown("showScoreboard"));
                Assert.True(shown("showAvatar"));
                yield return Press(Keys.Up);
                Assert.True(shown("showScoreboard"));
                yield return Press(Keys.Right);
                Assert.False(shown("showAvatar"));
                yield return Press(Keys.Right);
                Assert.True(shown("showAvatar"));

                // DPad down puts the avatar left and the panel right; then left is the avatar.
                Assert.Equal(70, R.Get<int>(play, "scoreboardOffset"));
                yield return Press(Keys.Down);
                Assert.Equal(AvatarPositionType.Left, PlayData.AvatarPosition);
                // Moving the avatar left moves the panel's offset from 70 to 970, to the right
                // side of the screen.
                Assert.Equal(970, R.Get<int>(play, "scoreboardOffset"));
                yield return Press(Keys.Left);
                Assert.False(shown("showAvatar"));
                Assert.True(shown("showScoreboard"));

                // Right bumper: a random avatar; left bumper: the gamer's own again.
                AvatarDescription own = Gamer.SignedInGamers[PlayerIndex.One].Avatar;
                // The play screen uses the signed-in gamer's own AvatarDescription instance, so
                // Same and NotSame tell the own avatar from a random one.
                Assert.Same(own, R.Get<AvatarDescription>(play, "avatarDescription"));
                yield return Press(Keys.E);
                Assert.Equal(AvatarType.Random, PlayData.Avatar);
                Assert.NotSame(own, R.Get<AvatarDescription>(play, "avatarDescription"));
                yield return Press(Keys.Q);
                Assert.Equal(AvatarType.MyAvatar, PlayData.Avatar);
                Assert.Same(own, R.Get<AvatarDescription>(play, "avatarDescription"));

                // Left stick: new meshes (random or none, no longer the saved type).
                yield return Press(Keys.Z);
                foreach (string mesh in new[] { "gameplayScreenFrontMesh", "gameplayScreenBackMesh" })
                {
                    // Each mesh object is itself read by name, then its meshType field.
                    MeshType type = R.Get<MeshType>(R.Get<object>(play, mesh), "meshType");
                    Assert.Contains(type, new[] { MeshType.Random, MeshType.None });
                }

                // Right stick: the next music track.
                yield return Press(Keys.C);
                Assert.Equal(MusicType.Track1, PlayData.Music);
                // The music player's type and cue both follow the setting; the cue name is "music"
                // plus the track name.
                Assert.Equal(MusicType.Track1, R.Get<MusicType>(Game.musicPlayer, "musicType"));
                Assert.Equal("musicTrack1", R.Get<Microsoft.Xna.Framework.Audio.Cue>(Game.musicPlayer, "music").Name);
            }
        }

        [Fact]
        public void Trial_Level10EndsTheDemoWithThePurchaseMessage()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                yield return UntilPlayersTurn();
                // Level 9 is set directly so one played level reaches 10, where the trial ends.
                R.Set(Gameplay, "gameLevel", 9);
                yield return PlayLevel();
                Assert.Equal(10, Level);
                yield return Until(() => Top is MessageBoxScreen, "the end of the demo", 5);
                // The demo-over text and the marketplace question share one box, separated by a
                // blank line. The game is over with no lives left.
                Assert.Equal(Resource.DemoOver + "\n\n" + Resource.ConfirmMarketplace, R.Get<string>(Top, "message"));
                Assert.Equal("GameOver", State);
                Assert.Equal(0, Lives);
            }
        }
    }
}
