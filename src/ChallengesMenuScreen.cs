/*
 * Lists the twelve challenges with their Yes or No status from the save file. The constructor
 * reloads the shared MenuScreen.saveData from the storage device, creates twelve rows plus Back,
 * fills their text and adds them in order. Choosing any challenge row only rewrites all rows from
 * saveData; Back or cancel exits the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    class ChallengesMenuScreen : MenuScreen
    {
        private Game game;
        
        private MenuEntry challenge1MenuEntry;
        private MenuEntry challenge2MenuEntry;
        private MenuEntry challenge3MenuEntry;
        private MenuEntry challenge4MenuEntry;
        private MenuEntry challenge5MenuEntry;
        private MenuEntry challenge6MenuEntry;
        private MenuEntry challenge7MenuEntry;
        private MenuEntry challenge8MenuEntry;
        private MenuEntry challenge9MenuEntry;
        private MenuEntry challenge10MenuEntry;
        private MenuEntry challenge11MenuEntry;
        private MenuEntry challenge12MenuEntry;


        public ChallengesMenuScreen(Game game)
            : base(Resource.Challenges)
        {
            this.game=game;
            // Replaces the SaveData object shared by all menu screens with what the device holds,
            // so changes made to the old object and not stored are no longer seen through
            // MenuScreen.saveData.
            MenuScreen.saveData = SaveLoadManager.LoadGameData(game.storageDeviceManager.Device);
            
            challenge1MenuEntry = new MenuEntry(string.Empty);
            challenge2MenuEntry = new MenuEntry(string.Empty);
            challenge3MenuEntry = new MenuEntry(string.Empty);
            challenge4MenuEntry = new MenuEntry(string.Empty);
            challenge5MenuEntry = new MenuEntry(string.Empty);
            challenge6MenuEntry = new MenuEntry(string.Empty);
            challenge7MenuEntry = new MenuEntry(string.Empty);
            challenge8MenuEntry = new MenuEntry(string.Empty);
            challenge9MenuEntry = new MenuEntry(string.Empty);
            challenge10MenuEntry = new MenuEntry(string.Empty);
            challenge11MenuEntry = new MenuEntry(string.Empty);
            challenge12MenuEntry = new MenuEntry(string.Empty);
            
            // Text is set once here; later it only refreshes when a row is chosen, so awards made
            // while this screen is open appear after a row is picked.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry(Resource.Back);


            challenge1MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge2MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge3MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge4MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge5MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge6MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge7MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge8MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge9MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge10MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge11MenuEntry.Selected += ChallengeMenuEntrySelected;
            challenge12MenuEntry.Selected += ChallengeMenuEntrySelected;
            backMenuEntry.Selected += OnCancel;

            // Add order is menu order: challenges 1 to 12, then Back at index 12, so moving up
            // from the first row wraps to Back.
            MenuEntries.Add(challenge1MenuEntry);
            MenuEntries.Add(challenge2MenuEntry);
            MenuEntries.Add(challenge3MenuEntry);
            MenuEntries.Add(challenge4MenuEntry);
            MenuEntries.Add(challenge5MenuEntry);
            MenuEntries.Add(challenge6MenuEntry);
            MenuEntries.Add(challenge7MenuEntry);
            MenuEntries.Add(challenge8MenuEntry);
            MenuEntries.Add(challenge9MenuEntry);
            MenuEntries.Add(challenge10MenuEntry);
            MenuEntries.Add(challenge11MenuEntry);
            MenuEntries.Add(challenge12MenuEntry);
            MenuEntries.Add(backMenuEntry);
        }




        private void SetMenuEntryText() 
        {
            // The status enum is concatenated by name, so a completed challenge reads "(Yes) -- "
            // followed by its text.
            challenge1MenuEntry.Text = "(" + saveData.Challenge1 + ") -- " + Resource.Challenge1;
            challenge2MenuEntry.Text = "(" + saveData.Challenge2 + ") -- "+ Resource.Challenge2;
            challenge3MenuEntry.Text = "(" + saveData.Challenge3 + ") -- "+ Resource.Challenge3;
            challenge4MenuEntry.Text = "(" + saveData.Challenge4 + ") -- "+ Resource.Challenge4;
            challenge5MenuEntry.Text = "(" + saveData.Challenge5 + ") -- "+ Resource.Challenge5;
            challenge6MenuEntry.Text = "(" + saveData.Challenge6 + ") -- "+ Resource.Challenge6;
            challenge7MenuEntry.Text = "(" + saveData.Challenge7 + ") -- "+ Resource.Challenge7;
            challenge8MenuEntry.Text = "(" + saveData.Challenge8 + ") -- "+ Resource.Challenge8;
            challenge9MenuEntry.Text = "(" + saveData.Challenge9 + ") -- "+ Resource.Challenge9;
            challenge10MenuEntry.Text = "(" + saveData.Challenge10 + ") -- "+ Resource.Challenge10;
            challenge11MenuEntry.Text = "(" + saveData.Challenge11 + ") -- "+ Resource.Challenge11;
            challenge12MenuEntry.Text = "(" + saveData.Challenge12 + ") -- "+ Resource.Challenge12;
        }

        void ChallengeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Re-reads every status from the shared saveData, whichever row was chosen.
            SetMenuEntryText();           
        }

        public override void Draw(GameTime gameTime)
        {
            // Darkens the screen beneath by two thirds of the transition alpha before the list
            // draws.
            this.ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            base.Draw(gameTime);
        }
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Cancel simply closes the list; nothing is saved.
            ExitScreen();
        }
    }
}
