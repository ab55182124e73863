/*
 * Runs an attract-mode animation in which the screen itself presses four face-button sprites in a
 * random order, tinting and inflating each one and playing its sound cue. The constructor shuffles
 * slot numbers and press-order numbers. LoadContent turns the slot numbers into positions and
 * scales, and the first Update turns the order numbers into a list of buttons. After that, Update
 * compares the game clock with the time of the last press to clear tints and fire the next press,
 * and it pauses after each full round before reshuffling. Draw paints the background, the buttons
 * and a colour-cycling logo in one sprite batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;


namespace ButtonsGame
{
    /// <summary>
    /// Animated background screen drawn behind the menus.
    /// </summary>
    class BackgroundScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Delay from the first Update to the first computer press; it seeds
        /// computersButtonPressTimeOut.
        /// </summary>
        static TimeSpan gameStartWait = TimeSpan.FromSeconds(2.5);

        Rectangle viewPortRect;

        Game game;
        ContentManager content;
        SpriteBatch spriteBatch;
        Texture2D backgroundTexture;
        Texture2D logoUttons;
        Texture2D trialLogo;

        
        GameObject aButton;
        GameObject bButton;
        GameObject xButton;
        GameObject yButton;

        /// <summary>
        /// Permutation of 1..3 choosing which layout slot each of A, X and Y takes: index 0 is A, 1
        /// is X and 2 is Y.
        /// </summary>
        int[] randomPositionArray;
        /// <summary>
        /// Permutation of 1..4 giving the press order, where 1 is A, 2 is B, 3 is X and 4 is Y; it
        /// is replaced after every full round.
        /// </summary>
        int[] randomSequenceArray;

        Color greenTint = Color.Green;
        Color redTint = Color.Red;
        Color blueTint = Color.Blue;
        Color yellowTint = Color.Gold;
        Color noTint =Color.White;

        /// <summary>
        /// False only until the first Update, which builds the first sequence and starts the clock.
        /// </summary>
        bool playingGame = false;

        /// <summary>
        /// Position in sequence of the next button to press; it wraps to 0 at the end of a round.
        /// </summary>
        int sequenceIndex = 0;
        List<GameObject> sequence = new List<GameObject>();
        

        /// <summary>
        /// Serves both as how long a press tint stays and as the gap between presses within a
        /// round.
        /// </summary>
        static TimeSpan buttonPressWait = TimeSpan.FromSeconds(0.3);
        /// <summary>
        /// Pause after the last press of a round before the next round starts.
        /// </summary>
        static TimeSpan longWait = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Fraction of a button's scale passed as the first argument to InitializeInflateScale.
        /// </summary>
        float buttonScaleFactor = 0.4f;

        const float tintSpeedFast = 0.01f;
        /// <summary>
        /// Must match the three randomly placed buttons, since LoadContent reads indexes 0 to 2 of
        /// the shuffled array.
        /// </summary>
        int maxRandomPositions = 3;
        /// <summary>
        /// AddSequenceObject only maps 1 to 4 to buttons, so larger values would be skipped and
        /// smaller ones would leave a button out of each round.
        /// </summary>
        int maxRandomSequence = 4;

        Random random = new Random();

        RandomColor logoTintColor = new RandomColor();

        /// <summary>
        /// Game time of the most recent computer press, or of the first Update; both timers in
        /// Update measure from it.
        /// </summary>
        TimeSpan buttonPressedTime = new TimeSpan();
        /// <summary>
        /// Current wait before the next press: 2.5 s at start, 0.3 s within a round and 10 s after
        /// a round ends.
        /// </summary>
        TimeSpan computersButtonPressTimeOut = gameStartWait;
        TimeSpan buttonPressTimeOut = TimeSpan.FromSeconds(0.1);


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen(Game game)
        {
            this.game = game;
            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            this.TransitionOffTime = TimeSpan.FromSeconds(0.5);

            // Shuffled here because LoadContent reads randomPositionArray and the first Update
            // reads randomSequenceArray; the random field is already initialised before the
            // constructor body runs.
            randomPositionArray = CalculateRandomArray(maxRandomPositions);
            randomSequenceArray = CalculateRandomArray(maxRandomSequence);
        }


        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            // The ContentManager is created once and reused across reloads; UnloadContent releases
            // everything it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services,
                                                     "Content");
            }
            viewPortRect = new Rectangle(0, 0,
                ScreenManager.GraphicsDevice.Viewport.Width,
                ScreenManager.GraphicsDevice.Viewport.Height);


            backgroundTexture = content.Load<Texture2D>(@"Sprites\background");
            logoUttons = content.Load<Texture2D>(@"Sprites\logoUTTONS");
            // The trial logo is loaded only in trial mode, and Draw checks the same flag before
            // drawing it.
            if (Guide.IsTrialMode)
            {
                trialLogo = content.Load<Texture2D>(@"Sprites\trial");
            }
            // B always sits at the same offset with scale 2.5; only A, X and Y are shuffled among
            // the three slots.
            bButton = new GameObject(content.Load<Texture2D>(@"Sprites\large_face_b"),
                    new Vector2(viewPortRect.Width / 2 + -180, viewPortRect.Height / 2 + 170),
                    2.5f,
                    true,
                    "B");
            // Each of A, X and Y gets a different slot. For example, randomPositionArray [2,3,1]
            // puts A at centre plus (410, -70) with scale 1, X at (240, 0) with scale 0.5 and Y at
            // (340, -200) with scale 1.75.
            aButton = new GameObject(content.Load<Texture2D>(@"Sprites\large_face_a"),
                    new Vector2(viewPortRect.Width / 2 + GetPositionWidthOffset(randomPositionArray[0]), viewPortRect.Height / 2 + GetPositionHeightOffset(randomPositionArray[0])),
                    GetLargeScale(randomPositionArray[0]),
                    true,
                    "A");

            xButton = new GameObject(content.Load<Texture2D>(@"Sprites\large_face_x"),
                    new Vector2(viewPortRect.Width / 2 + GetPositionWidthOffset(randomPositionArray[1]), viewPortRect.Height / 2 + GetPositionHeightOffset(randomPositionArray[1])),
                    GetLargeScale(randomPositionArray[1]),
                    true,
                    "X");

            yButton = new GameObject(content.Load<Texture2D>(@"Sprites\large_face_y"),
                    new Vector2(viewPortRect.Width / 2 + GetPositionWidthOffset(randomPositionArray[2]), viewPortRect.Height / 2 + GetPositionHeightOffset(randomPositionArray[2])),
                    GetLargeScale(randomPositionArray[2]),
                    true,
                    "Y");

          
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            content.Unload();
        }

        #endregion




        #region Update and Draw
       


        /// <summary>
        /// Updates the background screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // The base always receives false for coveredByOtherScreen, whatever the caller passes.
            base.Update(gameTime, otherScreenHasFocus, false);

            // This runs on the first Update because buttonPressedTime needs the game clock, so the
            // 2.5 s start wait counts from this moment.
            if (!playingGame)
            {
                playingGame = true;
                buttonPressedTime = gameTime.TotalGameTime;
                AddSequenceObject();
            }

            // Runs every frame once 0.3 s have passed since the last press. In a frame that also
            // presses, the tints are cleared before the new press sets its own, so each tint lasts
            // until the next press.
            if (gameTime.TotalGameTime - buttonPressedTime > buttonPressWait)
            {
                RemoveButtonTint();
            }

            // The timeout is set to the short wait before pressing so that SequenceUpdate can
            // still replace it with the long wait when this press ends a round. Trace: the first
            // press comes 2.5 s after start, the next three follow about 0.3 s apart, and the next
            // round starts about 10 s after the fourth press.
            if (gameTime.TotalGameTime - buttonPressedTime > computersButtonPressTimeOut)
            {
                computersButtonPressTimeOut = buttonPressWait;
                CheckComputerButtonPresses(gameTime);

            }

           
            
            aButton.CheckInflate();
            bButton.CheckInflate();
            xButton.CheckInflate();
            yButton.CheckInflate();

            logoTintColor.setNextColor(tintSpeedFast);

        }


        /// <summary>
        /// Draws the background screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch = ScreenManager.SpriteBatch;

            // If the game is transitioning on or off, fade it out to black.
            byte fadeAlpha = TransitionAlpha;


            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // TransitionAlpha is used for all three colour channels, so the background is full
            // brightness at 255, black at 0 and grey in between.
            spriteBatch.Draw(backgroundTexture, viewPortRect, new Color(fadeAlpha, fadeAlpha, fadeAlpha));

            // With Deferred sorting, sprites are drawn in call order, so later buttons and then
            // the logos overlap earlier ones.
            bButton.DrawGameObject(spriteBatch);
            aButton.DrawGameObject(spriteBatch);
            xButton.DrawGameObject(spriteBatch);
            yButton.DrawGameObject(spriteBatch);
            
            
            DrawTexture(logoUttons, logoTintColor.getNextColor(), 220, 160, 1.25f);
            if (Guide.IsTrialMode)
                DrawTexture(trialLogo, Color.White, 60, 270, 0.7f);

            spriteBatch.End();
        }

        /// <summary>
        /// Draws the texture with its centre at the viewport centre plus the offsets, scaled about
        /// that centre. On a 1280x720 viewport, the logo's (220, 160) puts its centre at (860,
        /// 520).
        /// </summary>
        private void DrawTexture(Texture2D texture, Color color, int widthOffset, int heightOffset, float scale)
        {
           

                spriteBatch.Draw(texture,
                                    new Vector2(viewPortRect.Width / 2 + widthOffset, viewPortRect.Height / 2 + heightOffset),
                                            null,
                                            color,
                                            0,
                                            new Vector2(texture.Width / 2, texture.Height / 2),
                                            scale,
                                            SpriteEffects.None,
                                            0);
        }

        /// <summary>
        /// Returns a random permutation of 1..maxNum: each pass picks one of the i unused numbers,
        /// writes it to the end of the result and moves the last unused number into its place.
        /// maxNum must be at least 1, since items[0] is always written. Trace for 3 with picks 0
        /// then 1: [1,2,3] gives items[2]=1 and numbers [3,2,3], then items[1]=2, and finally
        /// items[0]=3, returning [3,2,1].
        /// </summary>
        private int[] CalculateRandomArray(int maxNum)
        {
         

            // Declare an array to hold the randomized ordering.
            int[] items = new int[maxNum];
            int[] numbers = new int[maxNum];
            for (int x = 0; x < maxNum; x++)
            {
                numbers[x] = x + 1;
            }

            for (int i = maxNum; i > 1; i--)
            {
                // Select a random element between 0 and the number of unselected items remaining.
                int selected = random.Next(0, i);

                // Copy the selected item into the result array.
                items[i - 1] = numbers[selected];


                // Overwrite the position of the selected item with the last unselected item.
                numbers[selected] = numbers[i - 1];
            }

            // Set the first entry in the new array to the last remaining item.
            items[0] = numbers[0];

            return items;
        }

        /// <summary>
        /// Maps a slot number to a horizontal offset from the viewport centre. Values outside 1 to
        /// 3 fall back to slot 1, as they do in GetPositionHeightOffset and GetLargeScale, so
        /// position and scale stay consistent.
        /// </summary>
        private int GetPositionWidthOffset(int value)
        {
            switch (value)
            {
                case 1:
                    return 340;
                case 2:
                    return 410;
                case 3:
                    return 240;
                default:
                    return 340;
            }
        }

        private int GetPositionHeightOffset(int value)
        {
            switch (value)
            {
                case 1:
                    return -200;
                case 2:
                    return -70;
                case 3:
                    return 0;
                default:
                    return -200;
            }
        }

        private float GetLargeScale(int value)
        {
            switch (value)
            {
                case 1:
                    return 1.75f;
                case 2:
                    return 1f;
                case 3:
                    return 0.5f;
                default:
                    return 1.75f;
            }
        }

        /// <summary>
        /// Appends one button per value, so a permutation of 1..4 adds each button exactly once. It
        /// does not clear the list, which SequenceUpdate does before rebuilding, and it needs
        /// LoadContent to have created the buttons first.
        /// </summary>
        private void AddSequenceObject()
        {
            foreach (int i in randomSequenceArray)
            {
                switch (i)
                {
                    case 1:
                        sequence.Add(aButton);
                        break;
                    case 2:
                        sequence.Add(bButton);
                        break;
                    case 3:
                        sequence.Add(xButton);
                        break;
                    case 4:
                        sequence.Add(yButton);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Dispatches on the type string each button received in LoadContent to choose its tint and
        /// cue. Any other type string presses nothing and leaves sequenceIndex unchanged.
        /// </summary>
        private void CheckComputerButtonPresses(GameTime gameTime)
        {
            GameObject sequenceButton = sequence[sequenceIndex];
                if (sequenceButton.type.Equals("A"))
                {
                    SequenceUpdate(gameTime, aButton, greenTint,"beep_A");
                }
                 else if (sequenceButton.type.Equals("B"))
                 {
                    SequenceUpdate(gameTime, bButton, redTint,"beep_B");
                }
                 else if (sequenceButton.type.Equals("X"))
                 {
                    SequenceUpdate(gameTime, xButton, blueTint,"beep_X");
                }
                 else if (sequenceButton.type.Equals("Y"))
                 {
                    SequenceUpdate(gameTime, yButton, yellowTint,"beep_Y");
                }
        }

        private void SequenceUpdate(GameTime gameTime,GameObject button,Color tint,string sound)
        {
            button.tintColor = tint;
                        // Passes 40% of the button's scale and its full scale; for a slot-1 button
                        // at 1.75 these are 0.7 and 1.75.
                        button.InitializeInflateScale(button.scale*buttonScaleFactor,button.scale);
                        


                        // Resetting the press time restarts both timers in Update, so tint
                        // clearing and the next press both count from now.
                        buttonPressedTime = gameTime.TotalGameTime;

                        // Plays through the sound bank that Game creates in its LoadContent.
                        game.soundBank.PlayCue(sound);

                      
            
            sequenceIndex = sequenceIndex + 1;
            // After the last button of a round, the order is reshuffled, the list rebuilt and the
            // 10 s wait set; Update leaves that wait in place until it has passed.
            if (sequenceIndex == sequence.Count())
            {
                sequenceIndex = 0;
                sequence.Clear();
                
                randomSequenceArray = CalculateRandomArray(maxRandomSequence);
                AddSequenceObject();
                computersButtonPressTimeOut = longWait;
            }
        }

        private void RemoveButtonTint()
        {
            aButton.tintColor = noTint;
            bButton.tintColor = noTint;
            xButton.tintColor = noTint;
            yButton.tintColor = noTint;
        }


        #endregion
    }
}
