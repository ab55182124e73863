/*
 * Runs the game from launch to check the intro, the Welcome screen, going into and out of the Main
 * Menu, and how storage-device selection deals with a unusable or removed folder. Each script
 * waits on conditions with Until and then checks the screen stack, the game's components and the
 * music cue. The confirmed-exit test uses RunUntilGameExits, since its script ends with the game
 * closing. The storage location is steered through the BUTTONS_STORAGE_DIR environment variable.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace ButtonsGame.Tests
{
    /// <summary>Starting, the Welcome screen, leaving the Main Menu and the storage device.</summary>
    public class StartTests : GameTest
    {
        [Fact]
        public void Start_PlaysIntroThenShowsWelcomeOverBackground()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return null;
                object intro = R.Get<object>(Game, "player");
                // State is read by property name and compared as text, so the player's type need
                // not be referenced.
                Assert.Equal("Playing", intro.GetType().GetProperty("State").GetValue(intro).ToString());
                Assert.Null(Manager);
                Stopwatch clock = Stopwatch.StartNew();
                yield return Until(() => Manager != null, "the screens after the intro");
                // No screen manager exists while the intro plays. It appears after the intro, 2.5
                // to 8 s of wall-clock time from here.
                Assert.InRange(clock.Elapsed.TotalSeconds, 2.5, 8);
                yield return Until(() => Top is Welcome && Top.ScreenState == ScreenState.Active, "Welcome");
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(Welcome) }, Screens.Select(s => s.GetType()));
                Assert.Equal(new[] { Resource.StartGame }, Entries((Welcome)Top));
            }
        }

        [Fact]
        public void StartGame_ChoosesStorageDevicePlaysMusicAndOpensMainMenu()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                // Start Game has chosen a connected device, created the storage folder and started
                // the music as a game component.
                Assert.True(Game.storageDeviceManager.Device.IsConnected);
                Assert.True(Directory.Exists(StorageDir));
                Assert.Contains(Game.musicPlayer, Game.Components);
                Assert.True(R.Get<Cue>(Game.musicPlayer, "music").IsPlaying);
                yield return Until(() => Game.hsc != null, "the high scores to load from the device");
                // The highlight wraps both ways.
                MenuScreen menu = (MenuScreen)Top;
                yield return Press(Keys.Up);
                // From the first entry, Up wraps to the last and Down wraps back to the first.
                // Welcome stays beneath the Main Menu.
                Assert.Equal(Entries(menu).Count - 1, Selected(menu));
                yield return Press(Keys.Down);
                Assert.Equal(0, Selected(menu));
                Assert.Equal(new[] { typeof(BackgroundScreen), typeof(Welcome), typeof(MainMenuScreen) },
                    Screens.Select(s => s.GetType()));
            }
        }

        [Fact]
        public void WelcomeCancel_AsksFirst_EscapeKeepsWelcome_EnterExits()
        {
            RunUntilGameExits(Script());

            IEnumerable Script()
            {
                yield return UntilTop<Welcome>(20);
                yield return Press(Keys.Escape);
                yield return UntilTop<MessageBoxScreen>();
                Assert.Equal(Resource.ConfirmExitGame, R.Get<string>(Top, "message"));
                // The confirmation opens over Welcome, which stays beneath it, so Escape returns
                // there.
                Assert.IsType<Welcome>(Screens[Screens.Length - 2]);
                yield return Press(Keys.Escape);
                yield return UntilTop<Welcome>();
                yield return Press(Keys.Escape);
                yield return UntilTop<MessageBoxScreen>();
                yield return Press(Keys.Enter);
                // The condition never holds, so this wait ends only if the game exits first.
                yield return Until(() => false, "the game to exit", 5);
            }
        }

        [Fact]
        public void MainMenuExit_StopsMusicAndReturnsToWelcome()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                // The placeholder tracks are short and start again: keep the one playing last.
                Cue music = null;
                // The music field can be empty between tracks, so `?? music` keeps the last cue
                // seen. After Exit clears the field, that cue can still be checked as stopped.
                EachFrame = () => music = R.Get<Cue>(Game.musicPlayer, "music") ?? music;
                yield return Choose(Resource.Exit);
                yield return UntilTop<Welcome>();
                Assert.Null(R.Get<Cue>(Game.musicPlayer, "music"));
                Assert.True(music.IsStopped);
                Assert.DoesNotContain(Game.musicPlayer, Game.Components);
                Assert.DoesNotContain(Game.storageDeviceManager, Game.Components);
                // The Main Menu leaves after its transition, and the background stays at the
                // bottom.
                yield return Until(() => !Screens.OfType<MainMenuScreen>().Any(), "the Main Menu to go");
                Assert.IsType<BackgroundScreen>(Screens[0]);
            }
        }

        [Fact]
        public void Storage_CancelledSelectorComesBackUntilADeviceIsChosen()
        {
            // A regular file where the folder should be: the selector finds no device, as cancelled.
            Directory.CreateDirectory(Path.GetDirectoryName(StorageDir));
            string blocker = StorageDir + ".file";
            File.WriteAllText(blocker, "");
            // A path under a regular file cannot be made into a folder. The finally block removes
            // the file even if the run fails.
            Environment.SetEnvironmentVariable("BUTTONS_STORAGE_DIR", Path.Combine(blocker, "sub"));
            try
            {
                Run(Script());
            }
            finally
            {
                File.Delete(blocker);
            }

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Frames(30);
                // No device exists after 30 frames. Once the variable points at a usable folder,
                // the selector comes back and chooses one with the Main Menu still on top.
                Assert.Null(Game.storageDeviceManager.Device);
                Environment.SetEnvironmentVariable("BUTTONS_STORAGE_DIR", StorageDir);
                yield return Until(() => Game.storageDeviceManager.Device != null, "the selector to come back and choose");
                Assert.True(Directory.Exists(StorageDir));
                Assert.IsType<MainMenuScreen>(Top);
            }
        }

        [Fact]
        public void Storage_DisconnectedDeviceBringsSelectorBack()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return ToMainMenu();
                yield return Until(() => Game.isHighscoreComponentDeviceSet, "the high scores to use the device");
                var first = Game.storageDeviceManager.Device;
                // Deleting the folder counts as a disconnected device. A new one is chosen, the
                // folder recreated, and the high score component switched to the new device.
                Directory.Delete(StorageDir, true);
                yield return Until(() => Game.storageDeviceManager.Device != first, "a device to be chosen again");
                Assert.True(Game.storageDeviceManager.Device.IsConnected);
                Assert.True(Directory.Exists(StorageDir));
                yield return Until(() => Game.isHighscoreComponentDeviceSet, "the high scores to use the new device");
                Assert.Same(Game.storageDeviceManager.Device, R.Get<object>(Game.hsc, "device"));
            }
        }
    }
}
