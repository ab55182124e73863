/*
 * Holds the stack of screens in a list, bottom first. Each frame it reads input once, updates
 * screens from the top down and draws them from the bottom up. During Update a snapshot list lets
 * screens add or remove screens safely: a removal also drops the screen from the snapshot, while
 * an addition waits for the next frame. The first screen that is transitioning on or active
 * receives the input, and any non-popup screen marks everything below it as covered. It also owns
 * the sprite batch, menu font and blank texture that screens draw with.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Diagnostics;

namespace ButtonsGame
{
    /// <summary>
    /// The screen manager is a component which manages one or more GameScreen
    /// instances. It maintains a stack of screens, calls their Update and Draw
    /// methods at the appropriate times, and automatically routes input to the
    /// topmost active screen.
    /// </summary>
    public class ScreenManager : DrawableGameComponent
    {
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }

        public SpriteFont Font
        {
            get { return font; }
        }

        public bool TraceEnabled
        {
            get { return traceEnabled; }
            set { traceEnabled = value; }
        }

        /// <summary>
        /// The master stack, with the last item on top; only AddScreen and RemoveScreen change it.
        /// </summary>
        List<GameScreen> screens = new List<GameScreen>();
        /// <summary>
        /// A per-frame copy of screens, consumed from its end during Update.
        /// </summary>
        List<GameScreen> screensToUpdate = new List<GameScreen>();

        InputState input = new InputState();

        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D blankTexture;

        /// <summary>
        /// Set only after base.Initialize has run, which in a DrawableGameComponent also runs
        /// LoadContent. Screens added before that point load through the loop in LoadContent rather
        /// than in AddScreen, so no screen loads twice.
        /// </summary>
        bool isInitialized;

        bool traceEnabled;

        /// <summary>
        /// A default constructor for our ScreenManager class.
        /// </summary>
        /// <param name="game"></param>
        public ScreenManager(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Initializes the screen manager component.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            isInitialized = true;
        }

        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Load content belonging to the screen manager.
            ContentManager content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>(@"Fonts\menufont");
            blankTexture = content.Load<Texture2D>(@"Sprites\blank");

            // Tell each of the screens to load thier content.
            foreach (GameScreen screen in screens)
            {
                screen.LoadContent();
            }
        }

        /// <summary>
        /// Unload your graphics content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Tell each of the screens to unload thier content.
            foreach (GameScreen screen in screens)
            {
                screen.UnloadContent();
            }
        }

        /// <summary>
        /// Allows each screen to run logic.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Read the keyboard and gamepad.
            input.Update();

            // Make a copy of the master screen list, to avoid confusion if
            // the process of updating one screen adds or removes others.
            screensToUpdate.Clear();

            foreach (GameScreen screen in screens)
            {
                screensToUpdate.Add(screen);
            }

            // Starts true when the game window is not active, so in that case no screen handles
            // input this frame.
            bool otherScreenHasFocus = !Game.IsActive;
            bool coveredByOtherScreen = false;

            // Loop as long as there are screens waiting to be updated.
            while (screensToUpdate.Count > 0)
            {
                // Pop the topmost screen off the waiting list.
                GameScreen screen = screensToUpdate[screensToUpdate.Count - 1];

                // Taking from the end visits the topmost screen first, so input and covering pass
                // downward. Example: with a ProfileSignInScreen popup over an OptionsMenuScreen,
                // the popup is updated with no focus or cover, handles the input and sets
                // otherScreenHasFocus. The options screen is then updated with otherScreenHasFocus
                // true and, because the popup does not cover, with coveredByOtherScreen false.
                screensToUpdate.RemoveAt(screensToUpdate.Count - 1);

                // Update the screen.
                screen.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

                // Only screens that are transitioning on or active take part.
                if (screen.ScreenState == ScreenState.TransitionOn ||
                    screen.ScreenState == ScreenState.Active)
                {
                    // If this is the first active screen we came across,
                    // give it a chance to handle input.
                    if (!otherScreenHasFocus)
                    {
                        // Only one screen per frame receives input, and a screen still
                        // transitioning on qualifies.
                        screen.HandleInput(input);

                        otherScreenHasFocus = true;
                    }

                    // If this is an active non-popup, inform any subsequent
                    // screens that they are covered by it.
                    if (!screen.IsPopup)
                    {
                        coveredByOtherScreen = true;
                    }
                }
            }

            // Print debug trace?
            if (traceEnabled)
            {
                TraceScreens();
            }
        }

        /// <summary>
        /// Prints a list of all the screens, for debugging.
        /// </summary>
        void TraceScreens()
        {
            List<string> screenNames = new List<string>();

            foreach (GameScreen screen in screens)
            {
                // Names are listed bottom to top, joined by commas, on one trace line per frame.
                screenNames.Add(screen.GetType().Name);
            }

            Trace.WriteLine(string.Join(", ", screenNames.ToArray()));
        }

        /// <summary>
        /// Tells each screen to draw itself.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Draw(GameTime gameTime)
        {
            foreach (GameScreen screen in screens)
            {
                // Drawn in list order, so each screen is painted over the ones below it; hidden
                // screens are skipped but stay in the stack.
                if (screen.ScreenState == ScreenState.Hidden)
                    continue;

                screen.Draw(gameTime);
            }
        }

        /// <summary>
        /// A helper for drawing text over the background for our game screens, and not the pause menu screen.
        /// </summary>
        public void DrawGameFont(SpriteFont font, string text, int widthOffset, int heightOffset, float scale, Color color, Rectangle viewPortRect)
        {
            // Centres the text on the viewport's middle, shifted by the offsets. The origin is
            // half the measured size, so with a 1280 by 720 viewport and zero offsets the text's
            // centre lands at (640, 360). No Begin or End is called here, so the caller must
            // already have begun the sprite batch.
            Vector2 textDimensions = font.MeasureString(text);

            spriteBatch.DrawString
            (
                font,
                text,
                new Vector2(viewPortRect.Width / 2 + widthOffset, viewPortRect.Height / 2 + heightOffset),
                color,
                0,
                new Vector2(textDimensions.X / 2, textDimensions.Y / 2),
                scale,
                SpriteEffects.None,
                0
            );
        }
        
        /// <summary>
        /// Adds a screen to the manager.
        /// </summary>
        /// <param name="screen"></param>
        /// <param name="controllingPlayer"></param>
        public void AddScreen(GameScreen screen, PlayerIndex? controllingPlayer)
        {
            screen.ControllingPlayer = controllingPlayer;
            screen.ScreenManager = this;
            // Clearing IsExiting means a reused screen instance does not start out marked as
            // exiting.
            screen.IsExiting = false;

            // If we have a graphics device, tell the screen to load content.
            if (isInitialized)
            {
                screen.LoadContent();
            }

            // Added last, so the new screen becomes the top of the stack; during an Update it is
            // not in the snapshot and is first updated next frame.
            screens.Add(screen);
        }

        /// <summary>
        /// Removes a screen from the screen manager. You should normally
        /// use GameScreen.ExitScreen instead of calling this directly, so
        /// the screen can gradually transition off rather than just being
        /// instantly removed.
        /// </summary>
        /// <returns></returns>
        public void RemoveScreen(GameScreen screen)
        {
            // If we have a graphics device, tell the screen to unload content.
            if (isInitialized)
            {
                screen.UnloadContent();
            }

            screens.Remove(screen);
            // Also removed from the snapshot, so a screen removed during Update is not updated
            // later in the same frame.
            screensToUpdate.Remove(screen);
        }

        /// <summary>
        /// Expose an array holding all the screens. We return a copy rather
        /// than the real master list, because screens should only ever be added
        /// or removed using the AddScreen and RemoveScreen methods.
        /// </summary>
        /// <returns></returns>
        public GameScreen[] GetScreens()
        {
            // A copy, so changing the returned array does not change the stack.
            return screens.ToArray();
        }

        /// <summary>
        /// Darkens the screen.
        /// </summary>
        /// <param name="alpha"></param>
        public void FadeBackBufferToBlack(int alpha)
        {
            Viewport viewport = GraphicsDevice.Viewport;

            // Begins and ends its own batch, so it must be called outside any open sprite batch;
            // the (byte) cast keeps only the low eight bits, so callers pass a value from 0 to
            // 255.
            spriteBatch.Begin();

            spriteBatch.Draw(blankTexture,
                             new Rectangle(0, 0, viewport.Width, viewport.Height),
                             new Color((byte)0, (byte)0, (byte)0, (byte)alpha));

            spriteBatch.End();
        }
    }
}
