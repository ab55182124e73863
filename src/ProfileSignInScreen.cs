/*
 * A popup that waits until the controlling player's profile meets the requested conditions,
 * opening the sign-in guide or the marketplace at most once each to get there. Update first asks
 * ValidProfileSignedIn; on success it raises ProfileSignedIn and exits. Otherwise, when the screen
 * is active and no guide is open, it shows one guide, and on a later pass after the guide has
 * closed it gives up, raising ProfileNotSignedIn only when no Live profile is present. The screen
 * must be added with a non-null controlling player, because every check reads
 * ControllingPlayer.Value.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System;

namespace ButtonsGame
{
    class ProfileSignInScreen : GameScreen
    {
        event EventHandler<EventArgs> profileSignedIn;
        event EventHandler<EventArgs> profileNotSignedIn;
        /// <summary>
        /// Latches set once a guide has been opened, so each guide is shown at most once per screen
        /// instance and the next free pass goes to the give-up branch.
        /// </summary>
        bool haveShownGuide;
        bool haveShownMarketplace;
        /// <summary>
        /// Conditions checked by ValidProfileSignedIn; the default constructor sets both to true,
        /// which is the strictest combination.
        /// </summary>
        bool liveRequired;
        bool isSignInForPurchase;

        /// <summary>
        /// Event handler that will be raised when a profile has been
        /// selected.
        /// </summary>
        public event EventHandler<EventArgs> ProfileSignedIn
        {
            add { profileSignedIn += value; }
            remove { profileSignedIn -= value; }
        }

        /// <summary>
        /// Event handler that will be raised when the screen could not sign a
        /// profile in because the user backed out.
        /// </summary>
        public event EventHandler<EventArgs> ProfileNotSignedIn
        {
            add { profileNotSignedIn += value; }
            remove { profileNotSignedIn -= value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ProfileSignInScreen()
        {
            IsPopup = true;
            liveRequired = true;
            isSignInForPurchase = true;
        }

        /// <summary>
        /// Constructor with parameters to choose Gamer Services sign-in mode
        /// </summary>
        /// <param name="liveRequired"></param>
        /// <param name="isSignInForPurchase"></param>
        public ProfileSignInScreen(bool liveRequired, bool isSignInForPurchase)
        {
            IsPopup = true;
            this.liveRequired = liveRequired;
            this.isSignInForPurchase = isSignInForPurchase;
        }

        /// <summary>
        /// Updates the state of the screen. Checks if the profile has been
        /// signed in and then raises the relevant events.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="otherScreenHasFocus"></param>
        /// <param name="coveredByOtherScreen"></param>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // raise events if the profiles are signed in
            if (ValidProfileSignedIn())
            {
                if (profileSignedIn != null)
                {
                    profileSignedIn(this, EventArgs.Empty);
                }
                ExitScreen();
            }
            // sign in to a profile ONLY if we are not in a contrained state
            else if (IsActive && !Guide.IsVisible)
            {
                // Example: in trial mode with a Live profile, the marketplace opens; the sign-in
                // guide is then skipped because haveShownMarketplace is set, and the next free
                // pass exits.
                if (Guide.IsTrialMode &&
                    Gamer.SignedInGamers[ControllingPlayer.Value] != null &&
                    Gamer.SignedInGamers[ControllingPlayer.Value].IsSignedInToLive &&
                    !haveShownMarketplace)
                {
                    ShowMarketplace();
                    haveShownMarketplace = true;
                }
                else if (!haveShownGuide && !haveShownMarketplace)
                {
                    // One sign-in pane, not limited to online profiles.
                    Guide.ShowSignIn(1, false);
                    haveShownGuide = true;
                }
                else
                {
                    SignedInGamer signedInGamer = Gamer.SignedInGamers[ControllingPlayer.Value];

                    // A Live-signed profile that is still invalid, for instance because trial mode
                    // remains while isSignInForPurchase is set, exits without raising either
                    // event.
                    if ((profileNotSignedIn != null) && (signedInGamer == null || !signedInGamer.IsSignedInToLive))
                    {
                        profileNotSignedIn(this, EventArgs.Empty);
                    }

                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Helper to check if valid profile has been signed in.
        /// </summary>
        /// <returns>true if a profile has been signed in that meets requirements, false otherwise</returns>
        bool ValidProfileSignedIn()
        {
            SignedInGamer gamer = Gamer.SignedInGamers[ControllingPlayer.Value];
            // first, make sure a gamer is signed in
            if (gamer == null)
            {
                return false;
            }

            // if we need Live Sign-in, make sure we have that, too
            if (liveRequired && !gamer.IsSignedInToLive)
            {
                return false;
            }

            // if we need to purchase, make sure we aren't in trial mode
            if (isSignInForPurchase && Guide.IsTrialMode)
            {
                return false;
            }

            return true;
        }

        void ShowMarketplace()
        {
            Guide.ShowMarketplace(ControllingPlayer.Value);
        }
    }
}
