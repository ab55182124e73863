/*
 * Shows a menu of twelve saved statistics, plus a Back entry. Each entry's text is a stored number
 * in parentheses followed by a label from Resource. The constructor loads the save data from the
 * game's storage device once, creates the entries with empty text, fills them through
 * SetMenuEntryText, wires their Selected events and adds them to the menu. Selecting a stat entry
 * only rewrites the texts from the data already loaded, and Back closes the screen. Draw dims
 * whatever lies behind before the menu base class draws the entries.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    /// <summary>
    /// The stats Menu.
    /// </summary>
    class StatsMenuScreen : MenuScreen
    {
        #region Fields
        /// <summary>
        /// Game.
        /// </summary>
        Game game;

        /// <summary>
        /// One entry per statistic, numbered by menu position rather than by the field it shows;
        /// for example the twelfth entry shows Level4Count.
        /// </summary>
        MenuEntry stat1MenuEntry;
        MenuEntry stat2MenuEntry;
        MenuEntry stat3MenuEntry;
        MenuEntry stat4MenuEntry;
        MenuEntry stat5MenuEntry;
        MenuEntry stat6MenuEntry;
        MenuEntry stat7MenuEntry;
        MenuEntry stat8MenuEntry;
        MenuEntry stat9MenuEntry;
        MenuEntry stat10MenuEntry;
        MenuEntry stat11MenuEntry;
        MenuEntry stat12MenuEntry;


       #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public StatsMenuScreen(Game game) : base(Resource.Stats)
        {
               // Create our menu entries.
                this.game = game;

                // Reads from game.storageDeviceManager.Device, so a storage device manager must
                // already be set on the game when this screen is built; the data is loaded only
                // here.
                saveData = SaveLoadManager.LoadGameData(game.storageDeviceManager.Device);

                stat1MenuEntry = new MenuEntry(string.Empty);
                stat2MenuEntry = new MenuEntry(string.Empty);
                stat3MenuEntry = new MenuEntry(string.Empty);
                stat4MenuEntry = new MenuEntry(string.Empty);
                stat5MenuEntry = new MenuEntry(string.Empty);
                stat6MenuEntry = new MenuEntry(string.Empty);
                stat7MenuEntry = new MenuEntry(string.Empty);
                stat8MenuEntry = new MenuEntry(string.Empty);
                stat9MenuEntry = new MenuEntry(string.Empty);
                stat10MenuEntry = new MenuEntry(string.Empty);
                stat11MenuEntry = new MenuEntry(string.Empty);
                stat12MenuEntry = new MenuEntry(string.Empty);
                
                
                // Must run after all twelve entries exist, since it writes the Text of every one
                // of them.
                SetMenuEntryText();


               MenuEntry backMenuEntry = new MenuEntry(Resource.Back);

               // Every stat entry shares one handler, which rebuilds all twelve texts from the
               // saveData already in memory without reloading it.
               stat1MenuEntry.Selected += StatMenuEntrySelected;
               stat2MenuEntry.Selected += StatMenuEntrySelected;
               stat3MenuEntry.Selected += StatMenuEntrySelected;
               stat4MenuEntry.Selected += StatMenuEntrySelected;
               stat5MenuEntry.Selected += StatMenuEntrySelected;
               stat6MenuEntry.Selected += StatMenuEntrySelected;
               stat7MenuEntry.Selected += StatMenuEntrySelected;
               stat8MenuEntry.Selected += StatMenuEntrySelected;
               stat9MenuEntry.Selected += StatMenuEntrySelected;
               stat10MenuEntry.Selected += StatMenuEntrySelected;
               stat11MenuEntry.Selected += StatMenuEntrySelected;
               stat12MenuEntry.Selected += StatMenuEntrySelected;
               // Back leaves through OnCancel, which calls ExitScreen.
               backMenuEntry.Selected += OnCancel;


               // The order of these calls sets the order in MenuEntries: the twelve stats first,
               // then Back last.
               MenuEntries.Add(stat1MenuEntry);
               MenuEntries.Add(stat2MenuEntry);
               MenuEntries.Add(stat3MenuEntry);
               MenuEntries.Add(stat4MenuEntry);
               MenuEntries.Add(stat5MenuEntry);
               MenuEntries.Add(stat6MenuEntry);
               MenuEntries.Add(stat7MenuEntry);
               MenuEntries.Add(stat8MenuEntry);
               MenuEntries.Add(stat9MenuEntry);
               MenuEntries.Add(stat10MenuEntry);
               MenuEntries.Add(stat11MenuEntry);
               MenuEntries.Add(stat12MenuEntry);
               MenuEntries.Add(backMenuEntry);
        }

        private void SetMenuEntryText()
        {
               // Each text is the value in parentheses, then " -- ", then the label; a TimesDied
               // of 7 gives "(7) -- " followed by Resource.Stat10.
               stat1MenuEntry.Text = "(" + saveData.Level5CountBlackout + ") -- " + Resource.Stat1;
               stat2MenuEntry.Text = "(" + saveData.Level10Count + ") -- " + Resource.Stat2;
               stat3MenuEntry.Text = "(" + saveData.Level20Count + ") -- " + Resource.Stat3;
               stat4MenuEntry.Text = "(" + saveData.HighScoreEasy + ") -- " + Resource.Stat4;
               stat5MenuEntry.Text = "(" + saveData.HighScoreNormal + ") -- " + Resource.Stat5;
               stat6MenuEntry.Text = "(" + saveData.HighScoreHero + ") -- " + Resource.Stat6;
               stat7MenuEntry.Text = "(" + saveData.HighScoreLegend + ") -- " + Resource.Stat7;
               stat8MenuEntry.Text = "(" + saveData.HighScoreVisible + ") -- " + Resource.Stat8;
               stat9MenuEntry.Text = "(" + saveData.HighScoreBlackout + ") -- " + Resource.Stat9;
               stat10MenuEntry.Text = "(" + saveData.TimesDied + ") -- " + Resource.Stat10;
               stat11MenuEntry.Text = "(" + saveData.GeneratedBackgroundButtons + ") -- " + Resource.Stat11;
               stat12MenuEntry.Text = "(" + saveData.Level4Count + ") -- " + Resource.Stat12;
               
         }

        #endregion

        #region Handle Input

        void StatMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
               SetMenuEntryText();
        }
        #endregion

        #region Draw

        /// <summary>
        /// This is draw fades the background and everything else down with a set amount of transparency.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
               // Extra
               ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
               // Fading first and drawing the menu afterwards keeps the entries on top of a
               // backdrop darkened by two thirds of the transition alpha.
               base.Draw(gameTime);
        }

        /// <summary>
        /// Invoked to go back to the previous screen.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Removes this screen without writing anything back, since the stats were only read.
            ExitScreen();
        }
        #endregion
    }
}
