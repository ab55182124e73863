/*
 * An options popup that edits the shared MenuScreen.saveData in place and writes it back to
 * storage when the player backs out. The constructor reloads saveData from the storage device,
 * builds one entry per setting and wires each entry to a handler. Every handler steps its setting
 * to the next enum value, wrapping past the last one back to a fixed first one, and then calls
 * SetMenuEntryText so the labels show the new values. Settings change only in memory until
 * OnCancel merges them with what is saved, saves them and exits.
 */
using Microsoft.Xna.Framework;

namespace ButtonsGame
{
    /// <summary>
    /// The options screen is brought up over the top of the main menu
    /// screen, and gives the user a chance to configure the game
    /// in various hopefully useful ways.
    /// </summary>
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// Supplies the storage device manager and the music player used for loading, saving and
        /// changing music.
        /// </summary>
        Game game;

        MenuEntry difficultyMenuEntry;
        MenuEntry modeMenuEntry;
        MenuEntry avatarMenuEntry;
        MenuEntry avatarPositionMenuEntry;
        MenuEntry musicMenuEntry;
        MenuEntry controllerRumbleMenuEntry;
        MenuEntry bgColorMenuEntry;
        MenuEntry backMeshColorMenuEntry;
        MenuEntry frontMeshColorMenuEntry;
        MenuEntry backMeshTypeMenuEntry;
        MenuEntry frontMeshTypeMenuEntry;

        public OptionsMenuScreen(Game game)
            : base(Resource.Options)
        {
            this.game = game;
            // Assigns the static saveData shared by all menu screens, so each time this screen is
            // built the values it shows come from the device rather than from memory.
            MenuScreen.saveData = SaveLoadManager.LoadGameData(game.storageDeviceManager.Device);

            // Create our menu entries.
            difficultyMenuEntry = new MenuEntry(string.Empty);
            modeMenuEntry = new MenuEntry(string.Empty);
            avatarMenuEntry = new MenuEntry(string.Empty);
            avatarPositionMenuEntry = new MenuEntry(string.Empty);
            musicMenuEntry = new MenuEntry(string.Empty);
            controllerRumbleMenuEntry = new MenuEntry(string.Empty);
            bgColorMenuEntry = new MenuEntry(string.Empty);
            backMeshColorMenuEntry = new MenuEntry(string.Empty);
            frontMeshColorMenuEntry = new MenuEntry(string.Empty);
            backMeshTypeMenuEntry = new MenuEntry(string.Empty);
            frontMeshTypeMenuEntry = new MenuEntry(string.Empty);

            // This must run after every entry exists and after saveData is loaded, because it
            // writes each entry's text from saveData; that is why the entries are created with
            // empty text.
            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry(Resource.Back);

            // Hook up menu event handlers.
            difficultyMenuEntry.Selected += DifficultyMenuEntrySelected;
            modeMenuEntry.Selected += ModeMenuEntrySelected;
            avatarMenuEntry.Selected += AvatarMenuEntrySelected;
            avatarPositionMenuEntry.Selected += AvatarPositionMenuEntrySelected;
            musicMenuEntry.Selected += MusicMenuEntrySelected;
            controllerRumbleMenuEntry.Selected += ControllerRumbleMenuEntrySelected;
            bgColorMenuEntry.Selected += BGColorMenuEntrySelected;
            backMeshColorMenuEntry.Selected += BackMeshColorMenuEntrySelected;
            frontMeshColorMenuEntry.Selected += FrontMeshColorMenuEntrySelected;
            backMeshTypeMenuEntry.Selected += BackMeshTypeMenuEntrySelected;
            frontMeshTypeMenuEntry.Selected += FrontMeshTypeMenuEntrySelected;
            // Back has no handler of its own; it is bound to OnCancel.
            backMenuEntry.Selected += OnCancel;

            // Add entries to the menu.
            MenuEntries.Add(difficultyMenuEntry);
            MenuEntries.Add(modeMenuEntry);
            MenuEntries.Add(avatarMenuEntry);
            MenuEntries.Add(avatarPositionMenuEntry);
            MenuEntries.Add(musicMenuEntry);
            MenuEntries.Add(controllerRumbleMenuEntry);
            MenuEntries.Add(bgColorMenuEntry);
            MenuEntries.Add(backMeshColorMenuEntry);
            MenuEntries.Add(frontMeshColorMenuEntry);
            MenuEntries.Add(backMeshTypeMenuEntry);
            MenuEntries.Add(frontMeshTypeMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        // Fills in the latest values for the options screen menu text
        private void SetMenuEntryText()
        {
            // Each label is the resource prefix followed by the enum value's name, which
            // concatenation gets from the enum's ToString; a value outside the declared members
            // would show as its number.
            difficultyMenuEntry.Text = Resource.OptionDifficulty + MenuScreen.saveData.Difficulty;
            modeMenuEntry.Text = Resource.OptionMode + MenuScreen.saveData.Mode;
            avatarMenuEntry.Text = Resource.OptionAvatar + MenuScreen.saveData.Avatar;
            avatarPositionMenuEntry.Text = Resource.OptionAvatarPosition + MenuScreen.saveData.AvatarPosition;
            musicMenuEntry.Text = Resource.OptionMusic + MenuScreen.saveData.Music;
            controllerRumbleMenuEntry.Text = Resource.OptionControllerRumble + MenuScreen.saveData.ControllerRumble;
            bgColorMenuEntry.Text = Resource.OptionBackgroundColor + MenuScreen.saveData.BackgroundColor;
            backMeshColorMenuEntry.Text = Resource.OptionBackMeshColor + MenuScreen.saveData.BackMeshColor;
            frontMeshColorMenuEntry.Text = Resource.OptionFrontMeshColor + MenuScreen.saveData.FrontMeshColor;
            backMeshTypeMenuEntry.Text = Resource.OptionBackMeshType + MenuScreen.saveData.BackMeshType;
            frontMeshTypeMenuEntry.Text = Resource.OptionFrontMeshType + MenuScreen.saveData.FrontMeshType;

        }

        // Event handler for when the setting changing setting changes.
        void DifficultyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // In trial mode the difficulty is left as it is, although the text is still refreshed.
            if(!Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode)
            {
                // Adds one to the underlying value. For example, from Easy the result lies past
                // Easy, so the check below sets Normal and the cycle starts again at Normal.
                MenuScreen.saveData.Difficulty = MenuScreen.saveData.Difficulty + 1;

                if(MenuScreen.saveData.Difficulty > DifficultyType.Easy)
                {
                    MenuScreen.saveData.Difficulty = DifficultyType.Normal;
                }
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Same step-and-wrap pattern as difficulty, without the trial check: Visible, on through
        /// each value to Blackout, then back to Visible.
        /// </summary>
        void ModeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.Mode = MenuScreen.saveData.Mode + 1;

            if (MenuScreen.saveData.Mode > ModeType.Blackout)
            {
                MenuScreen.saveData.Mode = ModeType.Visible;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Cycles MyAvatar through Random, then back to MyAvatar.
        /// </summary>
        void AvatarMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.Avatar = MenuScreen.saveData.Avatar + 1;

            if (MenuScreen.saveData.Avatar > AvatarType.Random)
            {
                MenuScreen.saveData.Avatar = AvatarType.MyAvatar;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Cycles Right through Left, then back to Right.
        /// </summary>
        void AvatarPositionMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.AvatarPosition = MenuScreen.saveData.AvatarPosition + 1;

            if (MenuScreen.saveData.AvatarPosition > AvatarPositionType.Left)
            {
                MenuScreen.saveData.AvatarPosition = AvatarPositionType.Right;
            }

            SetMenuEntryText();
        }

        void MusicMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.Music = MenuScreen.saveData.Music + 1;

            if (MenuScreen.saveData.Music > MusicType.None)
            {
                MenuScreen.saveData.Music = MusicType.Random;
            }

            SetMenuEntryText();
            // Switches the playing music right away, after the label update, passing the new
            // value, which may be Random, to the music player.
            game.musicPlayer.ChangeMusic(MenuScreen.saveData.Music); 
        }

        /// <summary>
        /// Cycles from Low up to Off, then back to Low.
        /// </summary>
        void ControllerRumbleMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.ControllerRumble = MenuScreen.saveData.ControllerRumble + 1;

            if (MenuScreen.saveData.ControllerRumble > ControllerRumbleType.Off)
            {
                MenuScreen.saveData.ControllerRumble = ControllerRumbleType.Low;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// The three colour settings share ColorType and the same range, Random through Brown, but
        /// each one cycles independently.
        /// </summary>
        void BGColorMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.BackgroundColor = MenuScreen.saveData.BackgroundColor + 1;

            if (MenuScreen.saveData.BackgroundColor > ColorType.Brown)
            {
                MenuScreen.saveData.BackgroundColor = ColorType.Random;
            }

            SetMenuEntryText();
        }

        void BackMeshColorMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.BackMeshColor = MenuScreen.saveData.BackMeshColor + 1;

            if (MenuScreen.saveData.BackMeshColor > ColorType.Brown)
            {
                MenuScreen.saveData.BackMeshColor = ColorType.Random;
            }

            SetMenuEntryText();
        }

        void FrontMeshColorMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.FrontMeshColor = MenuScreen.saveData.FrontMeshColor + 1;

            if (MenuScreen.saveData.FrontMeshColor > ColorType.Brown)
            {
                MenuScreen.saveData.FrontMeshColor = ColorType.Random;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Both mesh-type settings cycle from Random through None and back to Random.
        /// </summary>
        void BackMeshTypeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.BackMeshType = MenuScreen.saveData.BackMeshType + 1;

            if (MenuScreen.saveData.BackMeshType > MeshType.None)
            {
                MenuScreen.saveData.BackMeshType = MeshType.Random;
            }

            SetMenuEntryText();
        }

        void FrontMeshTypeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MenuScreen.saveData.FrontMeshType = MenuScreen.saveData.FrontMeshType + 1;

            if (MenuScreen.saveData.FrontMeshType > MeshType.None)
            {
                MenuScreen.saveData.FrontMeshType = MeshType.Random;
            }

            SetMenuEntryText();
        }

        /// <summary>
        /// Draws the screen without the background for overlap issues.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            // Darken the screens beneath this menu.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The darkening runs before the menu draws, so the entries appear on top of it.
            // TransitionAlpha * 2 is computed before dividing by 3 so that integer division does
            // not reduce 2 / 3 to zero; for example, 255 gives 170, about two-thirds black.
            base.Draw(gameTime);
        }

        protected override void OnCancel(Microsoft.Xna.Framework.PlayerIndex playerIndex)
        {
            // Merges the edited settings with the stored copy before writing; the merged result
            // becomes the new shared saveData, so the screens that follow see what was saved.
            MenuScreen.saveData = SaveLoadManager.CompareAndUpdateWithSave(MenuScreen.saveData, game.storageDeviceManager.Device);
            SaveLoadManager.SaveGameData(MenuScreen.saveData, game.storageDeviceManager.Device);
            
            // Exits only after saving, so the stored data matches the values the player leaves
            // with.
            ExitScreen();
        }
    }
}
