/*
 * Builds the top-level menu and routes each choice to the next screen. The constructor creates the
 * entries, wires each Selected event to a handler and adds them in display order, inserting the
 * purchase entry only in trial mode. Every handler pushes a screen through ScreenManager and
 * records the choosing player as game.storageDeviceManager.PlayerToPrompt. Play, Champions and
 * Purchase check sign-in first and may show a message box instead. Cancelling stops the music,
 * removes the music player and storage manager components, and returns to Welcome.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// The main menu screen is the first thing displayed when the game starts up.
    /// </summary>
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Shared by every handler to reach musicPlayer, storageDeviceManager and Components, and
        /// passed on to the screens it opens.
        /// </summary>
        private Game game;

        #region Initialization
        /// <summary>
        /// Constructor. Fills in the menu contents.
        /// </summary>
        public MainMenuScreen(Game game) : base(Resource.MainMenu)
        {
            // Setup the game
            this.game = game;

            // Create our menu entries.
            MenuEntry playGameMenuEntry = new MenuEntry(Resource.PlayGame);
            MenuEntry challengesMenuEntry = new MenuEntry(Resource.Challenges);
            MenuEntry optionsMenuEntry = new MenuEntry(Resource.Options);
            MenuEntry statsMenuEntry = new MenuEntry(Resource.Stats);
            MenuEntry championsMenuEntry = new MenuEntry(Resource.Champions);
            // Created and wired every time, but added to MenuEntries only in trial mode below.
            MenuEntry purchaseMenuEntry = new MenuEntry(Resource.Purchase);
            MenuEntry creditsMenuEntry = new MenuEntry(Resource.Credits);
            MenuEntry exitGameMenuEntry = new MenuEntry(Resource.Exit);

            // Hook up menu event handlers.
            playGameMenuEntry.Selected += PlayGameMenuEntrySelected;
            challengesMenuEntry.Selected += ChallengesMenuEntrySelected;
            optionsMenuEntry.Selected += OptionsMenuEntrySelected;
            statsMenuEntry.Selected += StatsMenuEntrySelected;
            championsMenuEntry.Selected += ChampionsMenuEntrySelected;
            purchaseMenuEntry.Selected += PurchaseMenuEntrySelected;
            creditsMenuEntry.Selected += CreditsMenuEntrySelected;
            // Exit has no handler of its own; it goes through the same cancel path as backing out
            // of the menu.
            exitGameMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(playGameMenuEntry);
            MenuEntries.Add(challengesMenuEntry);
            MenuEntries.Add(optionsMenuEntry);
            MenuEntries.Add(statsMenuEntry);
            MenuEntries.Add(championsMenuEntry);

            // If the game is in trial mode, allow the player to buy the game from this menu.
            if (Guide.IsTrialMode)
            {
                MenuEntries.Add(purchaseMenuEntry);
            }

            MenuEntries.Add(creditsMenuEntry);
            MenuEntries.Add(exitGameMenuEntry);
        }
        #endregion

        #region Menu event handlers

        /// <summary>
        /// Event handler for when the Play Game menu entry is selected.
        /// </summary>
        void PlayGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen(false, false);
            
            // The selected profile successfully signed in, start the game
            profileSignIn.ProfileSignedIn += (object o, EventArgs args) =>
            {
                LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(game));
            };

            // The profile wasn't signed in, prompt for sign in before continuing
            profileSignIn.ProfileNotSignedIn += (object o, EventArgs args) =>
            {
                MessageBoxScreen confirmProfileSignInMessageBox = new MessageBoxScreen(Resource.ConfirmProfileSignIn);

                // The message box goes to ControllingPlayer, while the sign-in screen below uses
                // e.PlayerIndex.
                ScreenManager.AddScreen(confirmProfileSignInMessageBox, ControllingPlayer);
            };

            ScreenManager.AddScreen(profileSignIn, e.PlayerIndex);

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Challenges menu entry is selected.
        /// </summary>
        private void ChallengesMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new ChallengesMenuScreen(game), e.PlayerIndex);

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Options menu entry is selected.
        /// </summary>
        private void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new OptionsMenuScreen(game), e.PlayerIndex);

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Stats menu entry is selected.
        /// </summary>
        private void StatsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new StatsMenuScreen(game), e.PlayerIndex);

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Champions menu entry is selected.
        /// </summary>
        private void ChampionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Whether or not we're logged into Live
            SignedInGamer signedInGamer = Gamer.SignedInGamers[e.PlayerIndex];
            // Gamer.SignedInGamers returns null when no profile is signed in on that controller.
            // That case and a profile without Live both show the same confirm box and open
            // Champions only if it is accepted, while a Live profile opens it directly.
            if (signedInGamer == null)
            {
                MessageBoxScreen confirmViewChampionsMessageBox = new MessageBoxScreen(Resource.ConfirmViewChampions);

                ScreenManager.AddScreen(confirmViewChampionsMessageBox, ControllingPlayer);

                // The champions screen opened on acceptance is still added for e.PlayerIndex
                // rather than for the player who accepted.
                confirmViewChampionsMessageBox.Accepted += delegate(object o, PlayerIndexEventArgs eventArgs) 
                {
                    ScreenManager.AddScreen(new ChampionsMenuScreen(game), e.PlayerIndex);
                };
            }
            else if (!signedInGamer.IsSignedInToLive)
            {
                MessageBoxScreen confirmViewChampionsMessageBox = new MessageBoxScreen(Resource.ConfirmViewChampions);

                ScreenManager.AddScreen(confirmViewChampionsMessageBox, ControllingPlayer);

                confirmViewChampionsMessageBox.Accepted += delegate(object o, PlayerIndexEventArgs eventArgs)
                {
                    ScreenManager.AddScreen(new ChampionsMenuScreen(game), e.PlayerIndex);
                };
            }
            else
            {
                ScreenManager.AddScreen(new ChampionsMenuScreen(game), e.PlayerIndex);
            }

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Purchase menu entry is selected.
        /// </summary>
        private void PurchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Purchase runs as a chain: a confirm box, then the sign-in screen on acceptance,
            // then, after sign-in, a fresh main menu with an already-purchased message on top.
            MessageBoxScreen confirmMarketplaceMessageBox = new MessageBoxScreen(Resource.ConfirmMarketplace);
            ScreenManager.AddScreen(confirmMarketplaceMessageBox, ControllingPlayer);

            // Created before acceptance so the ProfileNotSignedIn handler below is attached once,
            // outside the Accepted handler; the screen itself is shown only when the box is
            // accepted.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen();

            // The profile wasn't blocked, sign in successful, proceed with purchase
            confirmMarketplaceMessageBox.Accepted += delegate(object o, PlayerIndexEventArgs args) 
            {
                profileSignIn.ProfileSignedIn += delegate(object t, EventArgs arguments)
                {
                    MessageBoxScreen confirmAlreadyPurchasedMessageBox = new MessageBoxScreen(Resource.ConfirmAlreadyPurchased);

                    // A new MainMenuScreen rereads Guide.IsTrialMode, so it leaves out the
                    // purchase entry once the trial has ended; this screen is not exited here.
                    ScreenManager.AddScreen(new MainMenuScreen(game), null);

                    ScreenManager.AddScreen(confirmAlreadyPurchasedMessageBox, ControllingPlayer);
                };

                ScreenManager.AddScreen(profileSignIn, e.PlayerIndex);
            };

            // The profile wasn't signed in, prompt for sign in before continuing
            profileSignIn.ProfileNotSignedIn += delegate(object sender2, EventArgs args)
            {
                MessageBoxScreen confirmPurchaseProblemMessageBox = new MessageBoxScreen(Resource.ConfirmPurchaseProblem);

                ScreenManager.AddScreen(confirmPurchaseProblemMessageBox, ControllingPlayer);
            };

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// Event handler for when the Credits menu entry is selected.
        /// </summary>
        private void CreditsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsMenuScreen(), e.PlayerIndex);

            // Set the PlayerToPrompt to the logged in player
            game.storageDeviceManager.PlayerToPrompt = e.PlayerIndex;
        }

        /// <summary>
        /// When the user cancels the main menu, stop the music and return to the welcome screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            //Stop the background loop.
            game.musicPlayer.StopMusic();

            // Removing them from Components stops the game from updating them after the menu
            // closes.
            game.Components.Remove(game.musicPlayer);
            game.Components.Remove(game.storageDeviceManager);

            // This menu exits before Welcome is added, and Welcome is added with no controlling
            // player.
            ExitScreen();

            ScreenManager.AddScreen(new Welcome(game), null);
        }

        #endregion
    }
}
