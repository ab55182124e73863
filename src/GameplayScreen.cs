/*
 * Runs a memory game in which the computer plays a growing random sequence of A, B, X and Y
 * presses and the player must repeat it on the gamepad before a difficulty-dependent timer runs
 * out. Update drives a three-state machine (computer's turn, player's turn, game over), and every
 * timeout is measured from the shared buttonPressedTime clock. HandleInput judges a player press
 * only after Update has set CheckPlayersButtonPresses, and it works from the GameTime that Update
 * last stored. Each press tints the matching controller button, logo button and a pool of
 * background buttons that fly out from the screen centre; the final mistake explodes that pool.
 * Save data is loaded on the first active Update once a storage device is connected, stat and
 * challenge trackers replace it during play, and UnloadContent writes it back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    /// <summary>
    /// Overrides the GameScreen hooks LoadContent, UnloadContent, HandleInput, Update and Draw,
    /// which share state only through the fields below rather than through parameters.
    /// </summary>
    public class GameplayScreen : GameScreen
    {
        /// <summary>
        /// One static generator serves every instance and is also exposed through the Random
        /// property; it picks sequence buttons, avatar animations, applause cues and background
        /// button motion.
        /// </summary>
        static Random random = new Random();
        
        //constants
        private static TimeSpan computerShortWait = TimeSpan.FromSeconds(0.3f);
        /// <summary>
        /// computerShortWait spaces consecutive computer presses within one sequence, while this
        /// longer pause comes before the computer replays after a finished round, a non-final
        /// mistake or a restarted game.
        /// </summary>
        private static TimeSpan computerLongWait = TimeSpan.FromSeconds(1.5f);
        /// <summary>
        /// Initial value of computersButtonPressTimeOut, so the very first computer press comes 2.5
        /// s after buttonPressedTime is set at the start of play.
        /// </summary>
        private static TimeSpan gameStartWait = TimeSpan.FromSeconds(2.5f);
        /// <summary>
        /// After a game over this becomes the computer timeout and also freezes the background
        /// buttons, which move again only once this much time has passed since explosionTime.
        /// </summary>
        private static TimeSpan explodeSoundWait = TimeSpan.FromSeconds(2.0f);
        /// <summary>
        /// Per-difficulty time the player has for each single press, measured from
        /// buttonPressedTime; Update uses it both for the countdown shown on screen and for the
        /// out-of-time check.
        /// </summary>
        private static TimeSpan easyWaitTime = TimeSpan.FromSeconds(8.0f);
        private static TimeSpan normalWaitTime = TimeSpan.FromSeconds(6.0f);
        private static TimeSpan heroWaitTime = TimeSpan.FromSeconds(4.0f);
        private static TimeSpan legendWaitTime = TimeSpan.FromSeconds(2.0f);
        /// <summary>
        /// Length of every background button pool; numButtons is capped at this, and the tint and
        /// blackout loops walk all of these slots regardless of numButtons.
        /// </summary>
        private const int maxButtons = 300;
        /// <summary>
        /// Step handed to logoTintColor.setNextColor on each active Update.
        /// </summary>
        private const float tintSpeedFast = 0.025f;
        /// <summary>
        /// Range for each velocity axis of a respawned background button, in pixels per Update; a
        /// uniform random number is lerped into it.
        /// </summary>
        private const float maxButtonVelocity = 2f;
        private const float minButtonVelocity = -2f;
        /// <summary>
        /// Range of the per-Update rotation step, in radians, given to a respawned background
        /// button.
        /// </summary>
        private const float maxButtonRotation = 0.05f;
        private const float minButtonRotation = -0.05f;
        /// <summary>
        /// Scale bounds passed to InitializeChangingScale on respawn; buttonScaleSpeed is the step
        /// given to SetNextChangingScale on each Update.
        /// </summary>
        private const float maxButtonScale = 1f;
        private const float minButtonScale = 0.05f;
        private const float buttonScaleSpeed = 0.01f;
        /// <summary>
        /// In trial mode the computer's turn at this level ends the game and offers the purchase
        /// screens instead of playing the sequence.
        /// </summary>
        private const int maxTrialLevel = 10;
        /// <summary>
        /// These counts must equal the lengths of the animation arrays filled in LoadContent,
        /// because random.Next(0, count) with its exclusive upper bound picks an index from them.
        /// </summary>
        private const int maxWinAvatarAnimations = 2;
        private const int maxLoseAvatarAnimations = 7;
        private const int maxWaitingAvatarAnimations = 12;
        /// <summary>
        /// Degrees of tilt about X and turn about Y applied in the view matrix, and the camera's
        /// distance along +Z from the avatar.
        /// </summary>
        private const float cameraArc = 10f;
        private const float cameraRotation = 0f;
        private const float cameraDistance = 4.25f;
        /// <summary>
        /// Horizontal shifts added after the perspective projection in SetProjection, moving the
        /// avatar to the right or left of the screen.
        /// </summary>
        private const float avatarRightOffset = 0.73f;
        private const float avatarLeftOffset = -0.71f;
        /// <summary>
        /// The scoreboard values are absolute X positions for DrawString, whereas the gamer picture
        /// and menu icon offsets are relative to the viewport centre because they go through
        /// DrawTexture.
        /// </summary>
        private const int scoreboardRightOffset = 970;
        private const int scoreboardLeftOffset = 70;
        private const int gamerPicRightOffset = 510;
        private const int gamerPicLeftOffset = -390;
        private const int menuIconRightOffset = 370;
        private const int menuIconLeftOffset = -530;

        //state management
        private enum GameState { GameOver, ComputersTurn, PlayersTurn };
        /// <summary>
        /// Starts on the computer's turn so the first round begins without input once play starts.
        /// </summary>
        GameState gameState = GameState.ComputersTurn;

        //reference to game
        Game game;

        //managers
        private int maxExplosions = 64;             //limit max explosions if this number is breached
        /// <summary>
        /// Created on the first LoadContent call and reused if one already exists; UnloadContent
        /// releases everything loaded through it.
        /// </summary>
        private ContentManager content;
        private SpriteBatch spriteBatch;
        ExplosionParticleSystem[] explosion;
        ExplosionSmokeParticleSystem[] smoke;
        /// <summary>
        /// Set on game over and consumed on the next active Update, where UpdateExplosions fires
        /// the particles and clears it again.
        /// </summary>
        private bool showExplosion = false;
        private int numExplosions;

        //main window object textures
        private Rectangle viewPortRect;
        /// <summary>
        /// The viewport grown by one controller button sprite on every side; a background button
        /// whose position leaves it is killed and respawned at the centre on a later pass.
        /// </summary>
        Rectangle buttonKillRect;
        /// <summary>
        /// These four components are created and added to game.Components on the first active
        /// Update, not in LoadContent, because they are built from the loaded save data.
        /// </summary>
        GameplayScreenBackground gameplayScreenBackground;
        GameplayScreenMesh gameplayScreenBackMesh;
        GameplayScreenMesh gameplayScreenFrontMesh;
        GameplayScreenButtons gameplayScreenButtons;
        Texture2D border;
        Texture2D countdownBackdrop;
        Texture2D turnBackdrop;
        Texture2D logoBackdrop;
        Texture2D logoUttons;
        Texture2D trialLogo;
        Texture2D menuBackdropRight;
        Texture2D menuBackdropLeft;
        Texture2D DPadMenu;
        Texture2D DPadUp;
        Texture2D DPadDown;
        Texture2D DPadLeft;
        Texture2D DPadRight;
        Texture2D rightBumper;
        Texture2D leftBumper;
        Texture2D rightThumbstick;
        Texture2D leftThumbstick;
        Texture2D rightControllerThumbstick;
        Texture2D leftControllerThumbstick;
        /// <summary>
        /// One pool per face button, each maxButtons long; only the first numButtons slots move,
        /// respawn or explode, and the pools are handed to gameplayScreenButtons for drawing.
        /// </summary>
        GameObject[] aButtons;
        GameObject[] bButtons;
        GameObject[] xButtons;
        GameObject[] yButtons;
        /// <summary>
        /// Used only as a sprite source: in Blackout mode SetBlackoutButtons copies its texture
        /// onto the four pools and the controller buttons.
        /// </summary>
        GameObject[] blackoutButtons;
        /// <summary>
        /// The controller face buttons double as the entries stored in sequence, and their type
        /// strings "A", "B", "X" and "Y" are what computer playback and player checks compare.
        /// </summary>
        GameObject xbox360AButton, xbox360BButton, xbox360XButton, xbox360YButton;
        GameObject xbox360Controller, xbox360GuideGray, xbox360GuideGreen, xbox360GuideRed;
        GameObject logoAButton, logoBButton, logoXButton, logoYButton;
        /// <summary>
        /// Stepped on each active Update and sampled in Draw to colour the logo text.
        /// </summary>
        RandomColor logoTintColor = new RandomColor();
        /// <summary>
        /// A pressed controller button restarts its inflate from the small to the large scale, and
        /// CheckInflate advances that animation in Visible mode; the buttons are created at the
        /// large scale.
        /// </summary>
        float xbox360ButtonSmallScale = 0.2f;         //normal size of xbox360 controller buttons
        float xbox360ButtonLargeScale = 0.4f;         //size of xbox360 controller buttons when inflateed by pressing them
        /// <summary>
        /// Filled by SetModeTint from the save data; in Blackout mode all of them are white, so a
        /// press shows no colour.
        /// </summary>
        Color greenTint;
        Color redTint;
        Color blueTint;
        Color yellowTint;
        Color noTint;
        /// <summary>
        /// A finished round sets the green flag and a mistake sets the red one; ResetGuideButton
        /// clears both once the current computer timeout has passed.
        /// </summary>
        bool showGuideButtonGreen = false;
        bool showGuideButtonRed = false;
        /// <summary>
        /// Milliseconds accumulated by FlashGuideButton, running through a cycle of roughly 0 to
        /// 200.
        /// </summary>
        float guideButtonTimer = 0f;

        //main gameplay elements list
        List<GameObject> sequence = new List<GameObject>();
        /// <summary>
        /// HandleInput judges the gamepad only while this is true and clears it after every check,
        /// so Update must set it again on the player's turn once buttonPressTimeOut has passed
        /// since the last press.
        /// </summary>
        bool CheckPlayersButtonPresses = false;
        /// <summary>
        /// Level being attempted; during play it matches the sequence length, because one button is
        /// appended per completed round and a new game resets both.
        /// </summary>
        int gameLevel = 1;
        int gameLives;
        /// <summary>
        /// Position in sequence shared by computer playback and player checking; it returns to 0
        /// whenever the turn changes.
        /// </summary>
        int sequenceIndex = 0;

        //game info
        string turn = Resource.ComputersTurn;
        SpriteFont font;
        /// <summary>
        /// Latches true on the first active Update with a connected storage device; until then Draw
        /// only clears to black and no gameplay state is updated.
        /// </summary>
        bool playingGame = false;
        /// <summary>
        /// Replaced by the loaded data at the start of play; the stat and challenge helpers return
        /// save data that is assigned back here each time they run.
        /// </summary>
        SaveData saveData = new SaveData();
        /// <summary>
        /// While true the next computer turn appends one random button; a non-final mistake leaves
        /// it false, so the computer replays the same sequence.
        /// </summary>
        bool needNewComputerPress = true;
        /// <summary>
        /// CalculateNumBackgroundButtons sets this on each active Update to the level times
        /// backgroundButtonMultiplier, capped at maxButtons; level 7 gives 14 live buttons per
        /// pool.
        /// </summary>
        int numButtons = 1;                 //calculated based upon the difficulty and the number of total buttons
        /// <summary>
        /// Within this class this is only read, by CalculateNumBackgroundButtons.
        /// </summary>
        int backgroundButtonMultiplier = 2; //this is adjusted by the user through the main menus
        /// <summary>
        /// PlayerPressIncorrect lights the expected button only while this is true; the trial-end
        /// path turns it off around its forced game over.
        /// </summary>
        bool showCorrectButtonPress = true; //if the player runs out of time or loses, then this will turn off
        /// <summary>
        /// Counts respawns of background buttons outside game over; it is shown on the scoreboard,
        /// fed to stats and challenges, sent with the high score and reset by InitalizeNewGame.
        /// </summary>
        long generatedBackgroundButtons = 0;

        //timing
        Microsoft.Xna.Framework.GameTime gameTimeSnapshot = new GameTime();
        /// <summary>
        /// Time of the last press or turn event; the countdown, tint removal, computer pacing and
        /// player time limit are all measured from it.
        /// </summary>
        TimeSpan buttonPressedTime = new TimeSpan();
        /// <summary>
        /// Game time of the last game-over explosion, which holds the background buttons still for
        /// explodeSoundWait.
        /// </summary>
        TimeSpan explosionTime =  new TimeSpan();
        /// <summary>
        /// Delay the computer's turn waits after buttonPressedTime; it switches between
        /// gameStartWait, computerLongWait, computerShortWait and explodeSoundWait depending on
        /// what just happened.
        /// </summary>
        TimeSpan computersButtonPressTimeOut = gameStartWait;
        /// <summary>
        /// Minimum gap after a press before tints are cleared and before another player press is
        /// judged.
        /// </summary>
        TimeSpan buttonPressTimeOut = TimeSpan.FromSeconds(0.1f);
        StatManager statManager = new StatManager();

        //avatar objects
        SignedInGamer gamer;
        /// <summary>
        /// Its GamerPicture is drawn on the scoreboard, and UnloadContent disposes it.
        /// </summary>
        GamerProfile gamerProfile;
        AvatarDescription avatarDescription;
        AvatarRenderer avatarRenderer;
        /// <summary>
        /// Single animation player for the avatar; Play switches clips on game events, and Update
        /// advances it only while the renderer reports it is loaded.
        /// </summary>
        AvatarBlendedAnimation blendedAnimation;
        AvatarAnimation[] winAvatarAnimations;
        AvatarAnimation[] loseAvatarAnimations;
        AvatarAnimation[] waitingAvatarAnimations;
        /// <summary>
        /// Turns the avatar half a turn about Y so that it faces the camera placed on +Z.
        /// </summary>
        Matrix world;
        Matrix view;
        Matrix projection;

        //avatar settings
        int scoreboardOffset;
        int gamerPicOffset;
        int menuIconOffset;
        /// <summary>
        /// Set by a game over; once the explosion wait has passed, Update plays one waiting
        /// animation and clears it so the animation is not restarted every frame.
        /// </summary>
        bool startAvatarWaiting = false;

        //countdown
        float countDownSeconds;

        //menu items
        bool showScoreboard = true;
        bool showAvatar = true;
        bool showLeftMenuBackdrop = true;
        bool showRightMenuBackdrop = true;
        /// <summary>
        /// Current menu page, from 1 to maxMenus; D-pad Up steps it and wraps from 3 back to 1.
        /// </summary>
        int menuNum = 1;
        int maxMenus = 3;           //1 - scoreboard; 2 - options; 3 - gamer

        /// <summary>
        /// Scales a uniform value u in [0, 1) into the span, so the result lies in [min, max) when
        /// min is below max; RandomBetween(2, 6) with u = 0.25 returns 3.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// Exposes the shared static generator.
        /// </summary>
        public static Random Random
        {
            get { return random; }
        }
        
        /// <summary>
        /// Builds and registers the whole explosion and smoke pool at construction, before any
        /// content is loaded; UnloadContent removes the same 64 pairs.
        /// </summary>
        public GameplayScreen(Game game )
        {
            this.game = game;
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            
            // Index i of both arrays forms one explosion and smoke pair, fired together in
            // UpdateExplosions.
            explosion = new ExplosionParticleSystem[maxExplosions];
            smoke = new ExplosionSmokeParticleSystem[maxExplosions];

            for (int i = 0; i < maxExplosions; i++)
            {
                explosion[i] = new ExplosionParticleSystem(game, 1);
                game.Components.Add(explosion[i]);

                smoke[i] = new ExplosionSmokeParticleSystem(game, 2);
                game.Components.Add(smoke[i]);
            }
        }

        /// <summary>
        /// Loads everything the screen draws and prepares the avatar and camera; projection is left
        /// unset here and first computed by SetAvatarPosition on the first active Update.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");


            Thread.Sleep(2500);     //waits for the initial game load to finish.  Loading the main profile after this makes loading more smooth as the camera loads up already for the game.

            // Reads the signed-in gamer for the controlling player and immediately asks for its
            // profile, so this expects ControllingPlayer to be set and that player to be signed
            // in.
            gamer = Gamer.SignedInGamers[ControllingPlayer.Value];
            gamerProfile = gamer.GetProfile();

            // Starts with a random avatar; the first active Update swaps in the gamer's own avatar
            // when the save data asks for it.
            avatarDescription = AvatarDescription.CreateRandom();
            avatarRenderer = new AvatarRenderer(avatarDescription);

            winAvatarAnimations = new AvatarAnimation[maxWinAvatarAnimations];
            winAvatarAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Celebrate);
            winAvatarAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Clap);

            loseAvatarAnimations = new AvatarAnimation[maxLoseAvatarAnimations];
            loseAvatarAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.MaleAngry);
            loseAvatarAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.MaleSurprised);
            loseAvatarAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.MaleCry);
            loseAvatarAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.MaleConfused);
            loseAvatarAnimations[4] = new AvatarAnimation(AvatarAnimationPreset.FemaleCry);
            loseAvatarAnimations[5] = new AvatarAnimation(AvatarAnimationPreset.FemaleAngry);
            loseAvatarAnimations[6] = new AvatarAnimation(AvatarAnimationPreset.FemaleConfused);

            waitingAvatarAnimations = new AvatarAnimation[maxWaitingAvatarAnimations];
            waitingAvatarAnimations[0] = new AvatarAnimation(AvatarAnimationPreset.Stand0);
            waitingAvatarAnimations[1] = new AvatarAnimation(AvatarAnimationPreset.Stand1);
            waitingAvatarAnimations[2] = new AvatarAnimation(AvatarAnimationPreset.Stand2);
            waitingAvatarAnimations[3] = new AvatarAnimation(AvatarAnimationPreset.Stand3);
            waitingAvatarAnimations[4] = new AvatarAnimation(AvatarAnimationPreset.Stand4);
            waitingAvatarAnimations[5] = new AvatarAnimation(AvatarAnimationPreset.Stand5);
            waitingAvatarAnimations[6] = new AvatarAnimation(AvatarAnimationPreset.Stand6);
            waitingAvatarAnimations[7] = new AvatarAnimation(AvatarAnimationPreset.Stand7);
            waitingAvatarAnimations[8] = new AvatarAnimation(AvatarAnimationPreset.MaleYawn);            
            waitingAvatarAnimations[9] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleShiftWeight);
            waitingAvatarAnimations[10] = new AvatarAnimation(AvatarAnimationPreset.MaleIdleLookAround);
            waitingAvatarAnimations[11] = new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight);
    
            // random.Next(0, 12) yields 0 to 11, so any of the twelve waiting clips can open the
            // screen.
            blendedAnimation = new AvatarBlendedAnimation(waitingAvatarAnimations[random.Next(0, maxWaitingAvatarAnimations)]);
                        
            world = Matrix.CreateRotationY(MathHelper.Pi);
            // The camera sits 4.25 units along +Z at height 0 and looks at a point 1 unit up;
            // since XNA multiplies row vectors, the rotations on the next line turn the scene
            // before this look-at, tilting the view by cameraArc degrees.
            Matrix target = Matrix.CreateLookAt(new Vector3(0.0f, 0, cameraDistance), new Vector3(0, 1, 0), Vector3.Up);
            view = Matrix.CreateRotationY(MathHelper.ToRadians(cameraRotation)) * Matrix.CreateRotationX(MathHelper.ToRadians(cameraArc)) * target;


            // Cached once here; every placement below is an offset from its centre, so on a 1280 x
            // 720 viewport the centre is (640, 360) and the controller A button lands at (806,
            // 329).
            viewPortRect = new Rectangle(0, 0, ScreenManager.GraphicsDevice.Viewport.Width, ScreenManager.GraphicsDevice.Viewport.Height);

            //load assets
            font = content.Load<SpriteFont>("Fonts\\GameFont");
            border = content.Load<Texture2D>("Sprites\\border");
            countdownBackdrop = content.Load<Texture2D>("Sprites\\countdownBackdrop");
            turnBackdrop = content.Load<Texture2D>("Sprites\\changingBackDrop");
            logoBackdrop = content.Load<Texture2D>("Sprites\\logoBackdrop");
            logoUttons = content.Load<Texture2D>("Sprites\\logoUTTONS");
            menuBackdropRight = content.Load<Texture2D>("Sprites\\menuBackdropRight");     //this backdrop is in the menu for one of the screens
            menuBackdropLeft = content.Load<Texture2D>("Sprites\\menuBackdropLeft");     //this backdrop is in the menu for one of the screens
            DPadMenu = content.Load<Texture2D>("Sprites\\dPadMenu");
            DPadUp = content.Load<Texture2D>("Sprites\\large_dpad_up");
            DPadDown = content.Load<Texture2D>("Sprites\\large_dpad_down");
            DPadLeft = content.Load<Texture2D>("Sprites\\large_dpad_left");
            DPadRight = content.Load<Texture2D>("Sprites\\large_dpad_right");
            rightBumper = content.Load<Texture2D>("Sprites\\large_bumper_right");
            leftBumper = content.Load<Texture2D>("Sprites\\large_bumper_left");
            rightThumbstick = content.Load<Texture2D>("Sprites\\large_thumbstick_right");
            leftThumbstick = content.Load<Texture2D>("Sprites\\large_thumbstick_left");
            rightControllerThumbstick = rightThumbstick;
            leftControllerThumbstick = leftThumbstick;

            // The trial logo is loaded only in trial mode, and Draw reads it only in trial mode
            // too.
            if(Guide.IsTrialMode)
                trialLogo = content.Load<Texture2D>("Sprites\\trial");
            
            //setup xbox360 controllers
            xbox360Controller = new GameObject(content.Load<Texture2D>("Sprites\\xbox360controller"), new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2), 1.2f, true, "empty");
            // The gray, green and red guide overlays share one position 70 px above the centre;
            // only gray starts alive, and flashing switches which overlay is alive.
            xbox360GuideGray = new GameObject(content.Load<Texture2D>("Sprites\\360GuideGray"), new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2 - 70), 0.6f, true, "empty");
            xbox360GuideGreen = new GameObject(content.Load<Texture2D>("Sprites\\360GuideGreen"), new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2 - 70), 0.6f, false, "empty");
            xbox360GuideRed = new GameObject(content.Load<Texture2D>("Sprites\\360GuideRed"), new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2 - 70), 0.6f, false, "empty");

            // Controller buttons are placed at fixed offsets from the centre to sit on the
            // controller art and start at the large scale; their type letter identifies them in
            // the sequence.
            xbox360AButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_a"), new Vector2(viewPortRect.Width / 2 + 166, viewPortRect.Height / 2 - 31), xbox360ButtonLargeScale, true, "A");
            xbox360BButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_b"), new Vector2(viewPortRect.Width / 2 + 209, viewPortRect.Height / 2 - 73), xbox360ButtonLargeScale, true, "B");
            xbox360XButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_x"), new Vector2(viewPortRect.Width / 2 + 122, viewPortRect.Height / 2 - 73), xbox360ButtonLargeScale, true, "X");
            xbox360YButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_y"), new Vector2(viewPortRect.Width / 2 + 166, viewPortRect.Height / 2 - 116), xbox360ButtonLargeScale, true, "Y");

            //load logo 'buttons'
            logoAButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_a"), new Vector2(viewPortRect.Width / 2 + 143, viewPortRect.Height / 2 - 217), 0.28f, true, "A");
            // Logo buttons sit around the logo text; B is drawn at 0.83 scale while the other
            // three use 0.28.
            logoBButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_b"), new Vector2(viewPortRect.Width / 2 - 114, viewPortRect.Height / 2 - 251), 0.83f, true, "B");
            logoXButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_x"), new Vector2(viewPortRect.Width / 2 + 143, viewPortRect.Height / 2 - 250), 0.28f, true, "X");
            logoYButton = new GameObject(content.Load<Texture2D>("Sprites\\large_face_y"), new Vector2(viewPortRect.Width / 2 + 143, viewPortRect.Height / 2 - 283), 0.28f, true, "Y");

            //load background buttons            
            aButtons = new GameObject[maxButtons];
            // Each pool asks for the same asset name on every pass; ContentManager hands back its
            // cached asset for a repeated name, so all 300 entries share one texture.
            for (int i = 0; i < maxButtons; i++)
            {
                aButtons[i] = new GameObject(content.Load<Texture2D>("Sprites\\large_face_a"));
                aButtons[i].type = "A"; //set button type
            }

            bButtons = new GameObject[maxButtons];
            for (int i = 0; i < maxButtons; i++)
            {
                bButtons[i] = new GameObject(content.Load<Texture2D>("Sprites\\large_face_b"));
                bButtons[i].type = "B"; //set button type
            }

            xButtons = new GameObject[maxButtons];
            for (int i = 0; i < maxButtons; i++)
            {
                xButtons[i] = new GameObject(content.Load<Texture2D>("Sprites\\large_face_x"));
                xButtons[i].type = "X"; //set button type
            }

            yButtons = new GameObject[maxButtons];
            for (int i = 0; i < maxButtons; i++)
            {
                yButtons[i] = new GameObject(content.Load<Texture2D>("Sprites\\large_face_y"));
                yButtons[i].type = "Y"; //set button type
            }

            //blackout buttons
            blackoutButtons = new GameObject[maxButtons];
            for (int i = 0; i < maxButtons; i++)
            {
                // These entries are never updated or drawn themselves; they only supply their
                // sprite to the other pools in Blackout mode.
                blackoutButtons[i] = new GameObject(content.Load<Texture2D>("Sprites\\blackout"));
                blackoutButtons[i].type = "blackout"; //set button type
            }

            //rectangle for where background buttons will kill themselves
            buttonKillRect = new Rectangle(-xbox360AButton.sprite.Width, -xbox360AButton.sprite.Height, 
                ScreenManager.GraphicsDevice.Viewport.Width + 2 * xbox360AButton.sprite.Width, 
                ScreenManager.GraphicsDevice.Viewport.Height + 2 * xbox360AButton.sprite.Height);

            // Once the load has finished, we use ResetElapsedTime to tell the game's
            // timing mechanism that we have just finished a very long frame, and that
            // it should not try to catch up.
            ScreenManager.Game.ResetElapsedTime();
        }

        /// <summary>
        /// Releases content, merges and saves the save data, stops rumble, unregisters every
        /// component this screen added and disposes the profile.
        /// </summary>
        public override void UnloadContent()
        {
            // After this the textures loaded through this manager must not be drawn, which is why
            // the components that use them are removed below.
            content.Unload();

            //load saved data and check to see if the data has been reset while playing the game.  If so save the same saved data.
            saveData = SaveLoadManager.CompareAndUpdateWithSave(saveData, game.storageDeviceManager.Device);
            // CompareAndUpdateWithSave first reconciles the in-memory data with what is stored on
            // the device, and only then is the result written back.
            SaveLoadManager.SaveGameData(saveData, game.storageDeviceManager.Device);
            // Rumble set by a mistake or game over would otherwise keep running after the screen
            // closes.
            StopControllerRumble();

            // Removes the same 64 explosion and smoke pairs the constructor registered.
            for (int i = 0; i < maxExplosions; i++)
            {
                game.Components.Remove(explosion[i]);
                game.Components.Remove(smoke[i]);
            }

            game.Components.Remove(gameplayScreenBackground);
            game.Components.Remove(gameplayScreenBackMesh);
            game.Components.Remove(gameplayScreenFrontMesh);
            game.Components.Remove(gameplayScreenButtons);
            // MonoGame's finalizer runs a component's UnloadContent, XNA's did not: the meshes would unload Game.Content.
            GC.SuppressFinalize(gameplayScreenBackMesh);
            GC.SuppressFinalize(gameplayScreenFrontMesh);

            // Disposing the profile also ends the use of its gamer picture, which Draw shows on
            // the scoreboard.
            gamerProfile.Dispose();
        }

        /// <summary>
        /// Compares this frame's gamepad with the last one so that each action fires once on the
        /// press edge rather than on every frame the button is held.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            
            int playerIndex = (int)ControllingPlayer.Value;
            KeyboardState keyboardState = input.CurrentKeyboardStates[playerIndex];
            GamePadState gamePadState = input.CurrentGamePadStates[playerIndex];

            KeyboardState lastKeyboardState = input.LastKeyboardStates[playerIndex];
            GamePadState lastGamePadState = input.LastGamePadStates[playerIndex];

            // A disconnect counts only when the pad is not connected now but had been connected
            // earlier.
            bool gamePadDisconnected = !gamePadState.IsConnected &&
                                        input.GamePadWasConnected[playerIndex];

            // The pause screen is added on top, but the rest of this method still runs in the same
            // call.
            if (input.IsPauseGame(ControllingPlayer) || gamePadDisconnected)
            {
                ScreenManager.AddScreen(new PauseMenuScreen(game), ControllingPlayer);
            }

            // Only from game over does a fresh A press restart; it passes gameTimeSnapshot because
            // HandleInput receives no GameTime, and the player-press flag was already cleared when
            // the game ended.
            if (gameState.Equals(GameState.GameOver))
            {
                if (gamePadState.Buttons.A == ButtonState.Pressed)
                {
                    if (lastGamePadState.Buttons.A == ButtonState.Released)
                    {
                        InitalizeNewGame(gameTimeSnapshot);
                    }
                }
            }

            if (gamePadState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                // Right bumper always switches to a new random avatar and records Random in the
                // save data, so the choice persists.
                if (lastGamePadState.Buttons.RightShoulder != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("change");
                    avatarDescription = AvatarDescription.CreateRandom();
                    avatarRenderer = new AvatarRenderer(avatarDescription);
                    saveData.Avatar = AvatarType.Random;
                }
            }

            if (gamePadState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                // Left bumper switches to the gamer's own avatar only when a random one is
                // currently shown; with MyAvatar already active it does nothing.
                if (lastGamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
                {
                    if (gamer != null)
                    {
                        if (saveData.Avatar.Equals(AvatarType.Random))
                        {
                            game.soundBank.PlayCue("change");
                            avatarDescription = gamer.Avatar;
                            avatarRenderer = new AvatarRenderer(avatarDescription);
                            saveData.Avatar = AvatarType.MyAvatar;
                        }
                    }
                }
            }

            if (gamePadState.Buttons.LeftStick == ButtonState.Pressed)
            {
                // Clicking the left stick asks both meshes and the background for a new random
                // look.
                if (lastGamePadState.Buttons.LeftStick != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("change");
                    gameplayScreenFrontMesh.GenerateNew();
                    gameplayScreenBackMesh.GenerateNew();
                    gameplayScreenBackground.GenerateNew();
                }
            }

            if (gamePadState.Buttons.RightStick == ButtonState.Pressed)
            {
                if (lastGamePadState.Buttons.RightStick != ButtonState.Pressed)
                {
                    // Steps to the next MusicType value and, once past None, wraps back to Random
                    // before telling the music player.
                    saveData.Music = saveData.Music + 1;
                    if (saveData.Music > MusicType.None)
                    {
                        saveData.Music = MusicType.Random;
                    }
                    
                    game.musicPlayer.ChangeMusic(saveData.Music);
                }
            }

            //cycle through the menus
            if (gamePadState.DPad.Up == ButtonState.Pressed)
            {
                // Pages go 1, 2, 3, then back to 1; paging also reopens the text panel if it had
                // been hidden.
                if (lastGamePadState.DPad.Up != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("menu");

                    menuNum++;
                    if (menuNum == maxMenus + 1)
                    {
                        menuNum = 1;
                    }

                    if (!showScoreboard)
                    {
                        showScoreboard = true;
                    }
                }
            }

            //toggle between items in the menus
            if (gamePadState.DPad.Left == ButtonState.Pressed)
            {
                // The avatar and the text panel sit on opposite sides, so Left toggles the avatar
                // when it is on the left and otherwise toggles the text panel; Right mirrors this.
                if (lastGamePadState.DPad.Left != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("menu");

                    if (saveData.AvatarPosition.Equals(AvatarPositionType.Left))
                    {
                        showAvatar = !showAvatar;
                    }
                    else
                    {
                        showScoreboard = !showScoreboard;
                    }
                }
            }

            if (gamePadState.DPad.Right == ButtonState.Pressed)
            {
                if (lastGamePadState.DPad.Right != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("menu");

                    if (saveData.AvatarPosition.Equals(AvatarPositionType.Right))
                    {
                        showAvatar = !showAvatar;
                    }
                    else
                    {
                        showScoreboard = !showScoreboard;
                    }
                }
            }

            //toggle between avatars - change avatar position
            if (gamePadState.DPad.Down == ButtonState.Pressed)
            {
                // Moves the avatar to the other side, and SetAvatarPosition then recomputes the
                // projection and moves the text panel, gamer picture and icons to the opposite
                // side.
                if (lastGamePadState.DPad.Down != ButtonState.Pressed)
                {
                    game.soundBank.PlayCue("menu");

                    if (saveData.AvatarPosition.Equals(AvatarPositionType.Right))
                    {
                        saveData.AvatarPosition = AvatarPositionType.Left;
                    }
                    else
                    {
                        saveData.AvatarPosition = AvatarPositionType.Right;
                    }
                    
                    SetAvatarPosition();
                }
            }

            // The else-if chain judges at most one button per check, in the order A, B, X, Y, and
            // the flag is cleared whether or not any press was found.
            if (CheckPlayersButtonPresses)
            {
                //player pressed A
                if (gamePadState.Buttons.A == ButtonState.Pressed && lastGamePadState.Buttons.A == ButtonState.Released)
                {
                    // Each branch passes the controller button, logo button, background pool, tint
                    // and sound cue that belong to the pressed face button.
                    PlayerSequenceUpdate(gameTimeSnapshot, xbox360AButton, logoAButton, aButtons, greenTint, "beep_A");
                }
                //player button B
                else if (gamePadState.Buttons.B == ButtonState.Pressed && lastGamePadState.Buttons.B == ButtonState.Released)
                {
                    PlayerSequenceUpdate(gameTimeSnapshot, xbox360BButton, logoBButton, bButtons, redTint, "beep_B");
                }
                //player button X
                else if (gamePadState.Buttons.X == ButtonState.Pressed && lastGamePadState.Buttons.X == ButtonState.Released)
                {
                    PlayerSequenceUpdate(gameTimeSnapshot, xbox360XButton, logoXButton, xButtons, blueTint, "beep_X");
                }
                //player button Y
                else if (gamePadState.Buttons.Y == ButtonState.Pressed && lastGamePadState.Buttons.Y == ButtonState.Released)
                {
                    PlayerSequenceUpdate(gameTimeSnapshot, xbox360YButton, logoYButton, yButtons, yellowTint, "beep_Y");
                }

                CheckPlayersButtonPresses = false;
            }
        }

        /// <summary>
        /// Advances the whole game when the screen is active and a storage device is connected;
        /// otherwise it only keeps the controller from rumbling.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Stored so HandleInput, which has no GameTime of its own, can stamp press times.
            gameTimeSnapshot = gameTime;

            // A disposed gamer means the profile went away; the screen exits, loads the main menu,
            // and returns before touching any other state.
            if (gamer.IsDisposed)
            {
                this.ExitScreen();
                LoadingScreen.Load(this.ScreenManager, false, null, new BackgroundScreen(game), new MainMenuScreen(game));
                return;
            }

            // Remaining whole seconds plus one for the chosen difficulty; on Normal with 2.3 s
            // elapsed, 6 - 2.3 = 3.7 s gives Seconds 3 and shows 4. It is computed every frame,
            // but Draw shows it only on the player's turn.
            if (saveData.Difficulty.Equals(DifficultyType.Easy))
            {
                countDownSeconds = (easyWaitTime - (gameTime.TotalGameTime - buttonPressedTime)).Seconds + 1;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Normal))
            {
                countDownSeconds = (normalWaitTime - (gameTime.TotalGameTime - buttonPressedTime)).Seconds + 1;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Hero))
            {
                countDownSeconds = (heroWaitTime - (gameTime.TotalGameTime - buttonPressedTime)).Seconds + 1;
            }

            if (saveData.Difficulty.Equals(DifficultyType.Legend))
            {
                countDownSeconds = (legendWaitTime - (gameTime.TotalGameTime - buttonPressedTime)).Seconds + 1;
            }

            // All gameplay runs only while this screen is active and the storage device exists and
            // is connected.
            if (IsActive && (game.storageDeviceManager.Device != null && game.storageDeviceManager.Device.IsConnected))
            {                
                // One-time start of play: the save data is loaded first because lives, tints,
                // blackout sprites, components and avatar choice all read it.
                if (!playingGame)
                {
                    playingGame = true;
                    // Starting the clock here makes the first computer press wait gameStartWait
                    // from this moment.
                    buttonPressedTime = gameTime.TotalGameTime;

                    saveData = SaveLoadManager.LoadGameData(game.storageDeviceManager.Device);
                    gameLives = CalculateStartLives();

                    SetModeTint();
                    if (saveData.Mode.Equals(ModeType.Blackout))
                    {
                        // Blackout swaps sprites in the pools created by LoadContent, so it relies
                        // on LoadContent having run before this Update.
                        SetBlackoutButtons();
                    }

                    gameplayScreenBackground = new GameplayScreenBackground(game, saveData);
                    game.Components.Add(gameplayScreenBackground);

                    gameplayScreenBackMesh = new GameplayScreenMesh(game, game.BackMeshDrawOrder, saveData.BackMeshType, saveData.BackMeshColor);
                    game.Components.Add(gameplayScreenBackMesh);

                    gameplayScreenFrontMesh = new GameplayScreenMesh(game, game.FrontMeshDrawOrder, saveData.FrontMeshType, saveData.FrontMeshColor);
                    game.Components.Add(gameplayScreenFrontMesh);

                    gameplayScreenButtons = new GameplayScreenButtons(game, maxButtons);
                    game.Components.Add(gameplayScreenButtons);

                    if (gamer != null)
                    {
                         // When the save data asks for MyAvatar, the gamer's own avatar replaces
                         // the random one made in LoadContent.
                         if (saveData.Avatar.Equals(AvatarType.MyAvatar))
                        {
                            avatarDescription = gamer.Avatar;
                            avatarRenderer = new AvatarRenderer(avatarDescription);
                        }
                    }
                
                    // If no description is available, the code falls back to a random avatar and
                    // records Random in the save data.
                    if (avatarDescription == null)
                    {
                        saveData.Avatar = AvatarType.Random;

                        avatarDescription = AvatarDescription.CreateRandom();
                        avatarRenderer = new AvatarRenderer(avatarDescription);
                    }
                    
                    // The first call of SetAvatarPosition, and with it the first projection the
                    // avatar renderer receives.
                    SetAvatarPosition();
                }

                //for peeps who have a privacy account put to offline
                if (gamer != null)
                {
                    gamer.Presence.PresenceMode = (GamerPresenceMode)38;
                }

                // Assigned on every frame because HandleInput may replace avatarRenderer with a
                // new instance at any time.
                avatarRenderer.World = world;
                avatarRenderer.View = view;
                avatarRenderer.Projection = projection;

                if (avatarRenderer.IsLoaded)
                {
                    // The animation advances by the frame's elapsed time with looping enabled, and
                    // only after the renderer has finished loading.
                    blendedAnimation.Update(gameTime.ElapsedGameTime, true);
                }

                if (gameTime.TotalGameTime - buttonPressedTime > buttonPressTimeOut)
                {
                    // Every tint from the last press is cleared once 0.1 s has passed, so a press
                    // flashes its colour only briefly.
                    RemoveButtonTint();

                }

                if (gameTime.TotalGameTime - buttonPressedTime > computersButtonPressTimeOut)
                {
                    // Once the current computer timeout has passed, the guide button returns to
                    // gray.
                    ResetGuideButton();

                    //for game over, play random avatar waiting animation
                    //first condition is for initialization
                    if (gameState.Equals(GameState.GameOver) && startAvatarWaiting)
                    {
                        // The waiting clip starts only after the explosion wait on a game over,
                        // and clearing the flag keeps it from restarting every frame.
                        StopControllerRumble();
                        
                        startAvatarWaiting = false;
                        blendedAnimation.Play(waitingAvatarAnimations[random.Next(0, maxWaitingAvatarAnimations)]);
                    }
                }

                switch (gameState)
                {
                    case GameState.GameOver:
                        turn = Resource.PlayAgain;
                        break;

                    case GameState.ComputersTurn:
                        turn = Resource.ComputersTurn;

                        // The computer presses one button each time its timeout passes;
                        // ComputerSequenceUpdate resets buttonPressedTime, and the timeout is set
                        // to 0.3 s first, so a level-3 sequence after a round plays at 1.5 s, then
                        // 0.3 s and 0.3 s later.
                        if (gameTime.TotalGameTime - buttonPressedTime > computersButtonPressTimeOut)
                        {
                            blendedAnimation.Play(waitingAvatarAnimations[random.Next(0, maxWaitingAvatarAnimations)]);

                            StopControllerRumble();

                            computersButtonPressTimeOut = computerShortWait;

                            // Reaching the trial level forces a game over by setting one life and
                            // booking a mistake, with the expected button left unlit, before
                            // offering the purchase dialogs.
                            if (gameLevel == maxTrialLevel && Guide.IsTrialMode)
                            {
                                gameLives = 1;
                                showCorrectButtonPress = false;
                                PlayerPressIncorrect(gameTime);
                                showCorrectButtonPress = true;

                                MessageBoxScreen confirmPurchaseMessageBox = new MessageBoxScreen(Resource.DemoOver + "\n\n" + Resource.ConfirmMarketplace);
                                ScreenManager.AddScreen(confirmPurchaseMessageBox, ControllingPlayer);

                                //if the user is already logged in, then send them to the marketplace immediately
                                if (gamer.IsSignedInToLive)
                                {
                                    // A player already signed in to Live goes straight to the
                                    // sign-in purchase flow when the message box is accepted.
                                    confirmPurchaseMessageBox.Accepted += (object sender, PlayerIndexEventArgs e)=> SignInForPurchace();
                                }
                                else
                                {
                                    // Otherwise a second message box naming the current gamertag
                                    // has to be accepted before the sign-in flow starts.
                                    confirmPurchaseMessageBox.Accepted += delegate(object sender, PlayerIndexEventArgs e)
                                    {
                                        MessageBoxScreen confirmBuyMessageBox = new MessageBoxScreen(Resource.Note + "\n" + gamer.Gamertag + Resource.ConfirmSwitchProfile);
                                        ScreenManager.AddScreen(confirmBuyMessageBox, ControllingPlayer);

                                        confirmBuyMessageBox.Accepted += (object s, PlayerIndexEventArgs a)=> SignInForPurchace();
                                    };
                                }
                                
                            }
                            else
                            {
                                //add another 'sequence' object for the computer to use when needed
                                if (needNewComputerPress)
                                {
                                    // Appends one button only at the start of a new round, never
                                    // when the computer replays after a mistake.
                                    AddSequenceObject();
                                }

                                // Plays the button at sequenceIndex, which ComputerSequenceUpdate
                                // then advances.
                                CheckComputerButtonPresses(gameTime);
                            }
                        }
                        break;

                    case GameState.PlayersTurn:
                        if (game != null)
                        {
                            turn = gamer.Gamertag + "'s Turn";
                        }
                        else
                        {
                            turn = Resource.PlayersTurn;
                        }

                        // Player presses become eligible 0.1 s after the last press, which stops
                        // one physical press from being judged twice.
                        if (gameTime.TotalGameTime - buttonPressedTime > buttonPressTimeOut)
                        {
                            CheckPlayersButtonPresses = true;
                        }

                        //player out of time
                        if (gameTime.TotalGameTime - buttonPressedTime > easyWaitTime)
                        {
                            // Each difficulty acts only after its own limit: a Hero player with no
                            // press for more than 4 s loses a life. PlayerPressIncorrect resets
                            // buttonPressedTime, so the later checks in this frame no longer fire.
                            if (saveData.Difficulty.Equals(DifficultyType.Easy))
                            {
                                PlayerPressIncorrect(gameTime);
                            }
                        }

                        if (gameTime.TotalGameTime - buttonPressedTime > normalWaitTime)
                        {
                            if (saveData.Difficulty.Equals(DifficultyType.Normal))
                            {
                                PlayerPressIncorrect(gameTime);
                            }
                        }

                        if (gameTime.TotalGameTime - buttonPressedTime > heroWaitTime)
                        {
                            if (saveData.Difficulty.Equals(DifficultyType.Hero))
                            {
                                PlayerPressIncorrect(gameTime);
                            }
                        }

                        if (gameTime.TotalGameTime - buttonPressedTime > legendWaitTime)
                        {
                            if (saveData.Difficulty.Equals(DifficultyType.Legend))
                            {
                                PlayerPressIncorrect(gameTime);
                            }
                        }
                        break;

                }

                //show guide button
                if (showGuideButtonGreen)
                {
                    // Flashes whichever colour was requested by the last round result.
                    FlashGuideButton(xbox360GuideGreen, gameTime);
                }
                
                if (showGuideButtonRed)
                {
                    FlashGuideButton(xbox360GuideRed, gameTime);
                }

                //update tint color for logo buttons
                logoTintColor.setNextColor(tintSpeedFast);

                // Inflate animations run only in Visible mode, so blackout buttons keep their size
                // when pressed.
                if (saveData.Mode.Equals(ModeType.Visible))
                {
                    //update inflated scale for xbox360 controller buttons when they are pressed
                    xbox360AButton.CheckInflate();
                    xbox360BButton.CheckInflate();
                    xbox360XButton.CheckInflate();
                    xbox360YButton.CheckInflate();
                }

                //update explosions
                if (showExplosion)
                {
                    // Fires the explosion on the Update after the game over set the flag.
                    UpdateExplosions();
                }

                //update button changes
                if (gameTime.TotalGameTime - explosionTime > explodeSoundWait)
                {
                    // Background buttons stand still for explodeSoundWait after an explosion, then
                    // move, respawn and are handed to gameplayScreenButtons together with how many
                    // slots are in use.
                    UpdateBackgroundButtons(aButtons);
                    UpdateBackgroundButtons(bButtons);
                    UpdateBackgroundButtons(xButtons);
                    UpdateBackgroundButtons(yButtons);
                    gameplayScreenButtons.setBackgroundButtons(aButtons, bButtons, xButtons, yButtons, numButtons);
                }

                //calculate number of buttons to add to the background
                if (gameState.Equals(GameState.GameOver))
                {
                    // During game over the background behaves as level 1, which gives 2 buttons
                    // per pool.
                    CalculateNumBackgroundButtons(1);
                }
                else
                {
                    CalculateNumBackgroundButtons(gameLevel);
                }

                //check high score
                if (saveData.HighScore < gameLevel)
                {
                    // The high score follows the level being attempted, so it rises as soon as a
                    // round is completed.
                    saveData.HighScore = gameLevel;
                }

                //check to clear out backdrops for updating
                SetMenuBackdrops();
            }
            else
            {
                // Rumble is stopped on every frame in which the screen is inactive or has no
                // connected storage device.
                StopControllerRumble();
            }
        }

        /// <summary>
        /// Fires one explosion and one smoke burst at the first numExplosions slots of every pool,
        /// using four particle pairs per slot; the slots keep their positions after the game over
        /// marks them dead.
        /// </summary>
        void UpdateExplosions()
        {
            //scale for explosions
            float explodeScale = .75f;

            //make sure we are not drawing too many explosions
            numExplosions = numButtons;
            // With more buttons than pairs allow, only 16 slots explode but at double scale: level
            // 10 gives 20 buttons, so 16 slots burst at 1.5; level 5 gives 10 slots at 0.75.
            if (numExplosions > maxExplosions / 4)
            {
                numExplosions = maxExplosions / 4;
                explodeScale = 1.5f;
            }

            //add particles explosions
            for (int i = 0; i < numExplosions; i++)
            {
                explosion[(i * 4)].AddParticles(aButtons[i].position, aButtons[i].scale * explodeScale);
                smoke[(i * 4)].AddParticles(aButtons[i].position, aButtons[i].scale * explodeScale);

                explosion[(i * 4) + 1].AddParticles(bButtons[i].position, bButtons[i].scale * explodeScale);
                smoke[(i * 4) + 1].AddParticles(bButtons[i].position, bButtons[i].scale * explodeScale);

                explosion[(i * 4) + 2].AddParticles(xButtons[i].position, xButtons[i].scale * explodeScale);
                smoke[(i * 4) + 2].AddParticles(xButtons[i].position, xButtons[i].scale * explodeScale);

                explosion[(i * 4) + 3].AddParticles(yButtons[i].position, yButtons[i].scale * explodeScale);
                smoke[(i * 4) + 3].AddParticles(yButtons[i].position, yButtons[i].scale * explodeScale);
            }
            numExplosions = 0;
            showExplosion = false;
        }

        private void SetAvatarPosition()
        {
            // The text panel, gamer picture and menu icons always go to the side opposite the
            // avatar.
            if (saveData.AvatarPosition.Equals(AvatarPositionType.Right))
            {
                SetProjection(avatarRightOffset);
                scoreboardOffset = scoreboardLeftOffset;
                gamerPicOffset = gamerPicLeftOffset;
                menuIconOffset = menuIconLeftOffset;
            }
            else
            {
                SetProjection(avatarLeftOffset);
                scoreboardOffset = scoreboardRightOffset;
                gamerPicOffset = gamerPicRightOffset;
                menuIconOffset = menuIconRightOffset;
            }
        }

        //setup projection for avatar size and position using an offset value
        private void SetProjection(float avatarOffset)
        {
            // A 45-degree perspective with the viewport's aspect ratio and a 0.01 to 200 depth
            // range, followed by a translation that shifts the avatar sideways by the given offset
            // and up by 0.08.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, ScreenManager.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200f) * Matrix.CreateTranslation(avatarOffset, 0.08f, 0f);
        }

        //update menu items
        private void SetMenuBackdrops()
        {
            // Each backdrop is cleared and then shown only behind a visible element: the avatar's
            // side while the avatar is shown, and the opposite side while the text panel is shown.
            showRightMenuBackdrop = false;
            showLeftMenuBackdrop = false;

            if (saveData.AvatarPosition.Equals(AvatarPositionType.Right))
            {
                if (showAvatar)
                {
                    showRightMenuBackdrop = true;
                }

                if (showScoreboard)
                {
                    showLeftMenuBackdrop = true;
                }
            }
            else
            {
                if (showAvatar)
                {
                    showLeftMenuBackdrop = true;
                }

                if (showScoreboard)
                {
                    showRightMenuBackdrop = true;
                }
            }
        }

        //give the user a message confirming the original login, then enable them to purchase
        private void SignInForPurchace()
        {
            // Shows a confirming message when a profile signs in and a problem message when none
            // does, then opens the sign-in screen.
            ProfileSignInScreen profileSignIn = new ProfileSignInScreen();
            profileSignIn.ProfileSignedIn += (object sender, EventArgs e)=> 
            {   
                MessageBoxScreen messageBox = new MessageBoxScreen(Resource.ConfirmAlreadyPurchased);
                ScreenManager.AddScreen(messageBox, ControllingPlayer);
            };
            
            profileSignIn.ProfileNotSignedIn += (object sender, EventArgs e)=> 
            {
                MessageBoxScreen messageBox = new MessageBoxScreen(Resource.ConfirmPurchaseProblem);
                ScreenManager.AddScreen(messageBox, ControllingPlayer);
            };
            
            ScreenManager.AddScreen(profileSignIn, ControllingPlayer);
        }

        //flash guide buttons
        private void FlashGuideButton(GameObject button, GameTime gameTime)
        {
            // The coloured overlay is shown for about 100 ms and the gray one for the next 100 ms;
            // at 16 ms per frame that is 7 frames each, after which a frame spent resetting the
            // timer restarts the cycle.
            if (guideButtonTimer >= 0f && guideButtonTimer < 100f)
            {
                // TimeSpan.Milliseconds is only the millisecond component, which equals the whole
                // frame time for frames under one second.
                guideButtonTimer = guideButtonTimer + gameTime.ElapsedGameTime.Milliseconds;
                button.alive = true;
                xbox360GuideGray.alive = false;
            }
            else if (guideButtonTimer >= 100f && guideButtonTimer < 200f)
            {
                guideButtonTimer = guideButtonTimer + gameTime.ElapsedGameTime.Milliseconds;
                button.alive = false;
                xbox360GuideGray.alive = true;
            }
            else
            {
                guideButtonTimer = 0f;
            }
        }

        //return visible guide button to gray
        private void ResetGuideButton()
        {
            // Restores the idle look: both coloured overlays hidden, gray shown, flags cleared and
            // the flash cycle restarted.
            xbox360GuideGreen.alive = false;
            xbox360GuideRed.alive = false;
            xbox360GuideGray.alive = true;
            showGuideButtonRed = false;
            showGuideButtonGreen = false;
            guideButtonTimer = 0f;
        }

        private void CalculateNumBackgroundButtons(int level)
        {
            // Level 12 gives 24; level 200 would give 400, which the cap reduces to 300.
            numButtons = level * backgroundButtonMultiplier;
            if (numButtons > maxButtons)
            {
                numButtons = maxButtons;
            }
        }

        //set the starting lives based on difficulty
        private int CalculateStartLives()
        {
            // Easy starts with 5 lives, Normal 3, Hero and Legend 1, and any other value falls
            // through to 3.
            switch (saveData.Difficulty)
            {
                case DifficultyType.Easy:
                    return 5;

                case DifficultyType.Normal:
                    return 3;

                case DifficultyType.Hero:
                    return 1;

                case DifficultyType.Legend:
                    return 1;
                    
            }
            return 3;
        }

        private void AddSequenceObject()
        {
            // Cleared first, so later Updates in the same computer turn do not append more
            // buttons.
            needNewComputerPress = false;

            // random.Next(1, 5) yields 1 to 4, giving each face button an equal chance.
            switch (random.Next(1, 5))
            {
                case 1:
                    sequence.Add(xbox360AButton);
                    break;

                case 2:
                    sequence.Add(xbox360BButton);
                    break;

                case 3:
                    sequence.Add(xbox360XButton);
                    break;

                case 4:
                    sequence.Add(xbox360YButton);
                    break;
            }
        }

        private void CheckComputerButtonPresses(GameTime gameTime)
        {
            // Needs a non-empty sequence and an index inside it; AddSequenceObject runs before the
            // first call of each round and every turn change resets the index to 0.
            GameObject sequenceButton = sequence[sequenceIndex];
            if (sequenceButton.type.Equals("A"))
            {
                ComputerSequenceUpdate(gameTime, xbox360AButton, logoAButton, aButtons, greenTint, "beep_A");
            }
            else if (sequenceButton.type.Equals("B"))
            {
                ComputerSequenceUpdate(gameTime, xbox360BButton, logoBButton, bButtons, redTint, "beep_B");
            }
            else if (sequenceButton.type.Equals("X"))
            {
                ComputerSequenceUpdate(gameTime, xbox360XButton, logoXButton, xButtons, blueTint, "beep_X");
            }
            else if (sequenceButton.type.Equals("Y"))
            {
                ComputerSequenceUpdate(gameTime, xbox360YButton, logoYButton, yButtons, yellowTint, "beep_Y");
            }
        }

        /// <summary>
        /// Lights the button, restarts the clock and plays its cue; after the last entry the
        /// player's turn begins, timed from this final computer press.
        /// </summary>
        private void ComputerSequenceUpdate(GameTime gameTime, GameObject controllerButton, GameObject logoButton, GameObject[] buttons, Color tint, string sound)
        {
            UpdateButtonGroup(controllerButton, logoButton, buttons, tint);
            
            buttonPressedTime = gameTime.TotalGameTime;
            game.soundBank.PlayCue(sound);

            //if the computer has finished its list, set give the player a chance
            sequenceIndex++;
            // With a 3-entry sequence the index becomes 1, 2, then 3, which equals Count, so
            // control passes to the player and the index returns to 0.
            if (sequenceIndex == sequence.Count())
            {
                gameState = GameState.PlayersTurn;
                sequenceIndex = 0;
            }
        }

        private void PlayerSequenceUpdate(GameTime gameTime, GameObject controllerButton, GameObject logoButton, GameObject[] buttons, Color tint, string sound)
        {
            // Compares the pressed button's type letter with the expected entry; any other button
            // counts as a mistake.
            if (controllerButton.type.Equals(sequence[sequenceIndex].type))
            {
                UpdateButtonGroup(controllerButton, logoButton, buttons, tint);

                buttonPressedTime = gameTime.TotalGameTime;
                game.soundBank.PlayCue(sound);

                sequenceIndex++;
                // The whole sequence has been repeated: a random cheer and win animation play, the
                // computer waits the long delay, and the next round appends a button.
                if (sequenceIndex == sequence.Count())
                {
                    int applauseNum = random.Next(0, 4);
                    switch (applauseNum)
                    {
                        case 0: game.soundBank.PlayCue("applause"); break;
                        case 1: game.soundBank.PlayCue("cheer_clap"); break;
                        case 2: game.soundBank.PlayCue("cheer"); break;
                        case 3: game.soundBank.PlayCue("musicTrackEmpty"); break;
                    }

                    blendedAnimation.Play(winAvatarAnimations[random.Next(0, maxWinAvatarAnimations)]);

                    computersButtonPressTimeOut = computerLongWait;

                    gameState = GameState.ComputersTurn;
                    sequenceIndex = 0;
                    needNewComputerPress = true;
                    // The level is raised before AddExtraLives and the trackers run, so they all
                    // see the new level.
                    gameLevel++;
                    AddExtraLives();
                    showGuideButtonGreen = true;

                    // Full stats and challenges are tracked only outside trial mode, while the
                    // trial trackers run either way.
                    if (!Guide.IsTrialMode)
                    {
                        saveData = statManager.TrackHighScoreStats(saveData, gameLevel);
                        saveData = statManager.TrackProgressiveStats(saveData, gameLevel);
                        saveData = game.challengeManager.CheckChallenges(saveData, gameLevel, gameLives);
                    }
                    saveData = statManager.TrackTrialStat(saveData, gameLevel);
                    saveData = game.challengeManager.CheckTrialChallenges(saveData, gameLevel);
                }
            }
            else
            {
                PlayerPressIncorrect(gameTime);
            }
        }

        private void PlayerPressIncorrect(GameTime gameTime)
        {
            // One life is lost for a wrong button, a timeout, or the forced trial ending.
            gameLives--;

            if (!Guide.IsTrialMode)
            {
                saveData = statManager.TrackNumTimesDied(saveData);
            }

            if (showCorrectButtonPress)
            {
                // sequenceIndex still points at the missed entry here, because it is reset only
                // further down.
                ShowCorrectButtonPress(sequence[sequenceIndex].type);
            }

            //game over condition
            if (gameLives == 0)
            {
                // Lives start at 1 or more and drop by one per mistake, so reaching 0 means game
                // over.
                if (!Guide.IsTrialMode)
                {
                    saveData = game.challengeManager.CheckChallenges(saveData, gameLevel, gameLives);
                }

                game.soundBank.PlayCue("explosion");
                startAvatarWaiting = true;

                // The next computer step waits for the explosion, and explosionTime holds the
                // background buttons still for the same span.
                computersButtonPressTimeOut = explodeSoundWait;
                explosionTime = gameTime.TotalGameTime;
                // The sequence is emptied now, and needNewComputerPress below makes the next game
                // build a fresh one.
                sequence.Clear();

                //submit high score
                if (game.isHighscoreComponentDeviceSet && gamer.IsSignedInToLive)
                {
                    //add information about difficultyetc
                    HighscoreComponent.Global.SetNewScore(ControllingPlayer.Value, gameLevel, " | " + saveData.Difficulty + " | Button Count: " + generatedBackgroundButtons);
                }

                needNewComputerPress = true;

                // Every button in every pool dies; they respawn from the centre once movement
                // resumes, and those respawns are not counted because the state is already
                // GameOver.
                for (int i = 0; i < maxButtons; i++)
                {
                    aButtons[i].alive = false;
                    bButtons[i].alive = false;
                    xButtons[i].alive = false;
                    yButtons[i].alive = false;
                }

                // Picked up by the next Update, which calls UpdateExplosions.
                showExplosion = true;

                SetControllerRumble("game_over");

                gameState = GameState.GameOver;
            }
            else
            {
                // A non-final mistake makes the computer replay the same sequence after the long
                // wait.
                game.soundBank.PlayCue("wrong_choice");

                computersButtonPressTimeOut = computerLongWait;

                SetControllerRumble("wrong_choice");

                gameState = GameState.ComputersTurn;
            }

            // Both outcomes play a lose animation and then restart the clock, the index and the
            // press gate.
            blendedAnimation.Play(loseAvatarAnimations[random.Next(0, maxLoseAvatarAnimations)]);
            buttonPressedTime = gameTime.TotalGameTime;     //reset last button press
            sequenceIndex = 0;                              //reset sequence index
            CheckPlayersButtonPresses = false;              //no press until the next players turn

            showGuideButtonRed = true;
        }

        /// <summary>
        /// Does not clear the sequence, because the game over already did, and relies on
        /// needNewComputerPress still being true so the first round appends one button.
        /// </summary>
        private void InitalizeNewGame(GameTime gameTime)
        {
            generatedBackgroundButtons = 0;
            
            gameLives = CalculateStartLives();
            gameLevel = 1;
            buttonPressedTime = gameTime.TotalGameTime;     //resest last button press
            computersButtonPressTimeOut = computerLongWait;
            gameState = GameState.ComputersTurn;
        }

        //add extra lives at certain points in the game
        private void AddExtraLives()
        {
            // Legend never gains lives; at each tenth level up to 100, Easy gains a tenth of the
            // level and the other difficulties gain one. Reaching level 30 on Easy adds 3.
            if (!saveData.Difficulty.Equals(DifficultyType.Legend))
            {
                switch (gameLevel)
                {
                    case 10:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 1;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 20:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 2;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 30:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 3;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 40:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 4;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 50:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 5;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 60:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 6;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 70:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 7;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 80:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 8;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 90:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 9;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                    case 100:
                        if (saveData.Difficulty.Equals(DifficultyType.Easy))
                        {
                            gameLives = gameLives + 10;
                        }
                        else
                        {
                            gameLives = gameLives + 1;
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Lights the button the player should have pressed, without sound or a clock reset.
        /// </summary>
        private void ShowCorrectButtonPress(String buttonType)
        {
            if (buttonType.Equals("A"))
            {
                UpdateButtonGroup(xbox360AButton, logoAButton, aButtons, greenTint);
            }
            else if (buttonType.Equals("B"))
            {
                UpdateButtonGroup(xbox360BButton, logoBButton, bButtons, redTint);
            }
            else if (buttonType.Equals("X"))
            {
                UpdateButtonGroup(xbox360XButton, logoXButton, xButtons, blueTint);
            }
            else if (buttonType.Equals("Y"))
            {
                UpdateButtonGroup(xbox360YButton, logoYButton, yButtons, yellowTint);
            }
        }

        private void UpdateButtonGroup(GameObject controllerButton, GameObject logoButton, GameObject[] buttons, Color tint)
        {
            // Colours the controller button, its logo button and its whole background pool, then
            // restarts the controller button's inflate animation.
            TintButton(controllerButton, tint);
            TintButton(logoButton, tint);
            TintButtons(buttons, tint);
            controllerButton.InitializeInflateScale(xbox360ButtonSmallScale, xbox360ButtonLargeScale);
        }

        private void TintButton(GameObject button, Color tint)
        {
            button.tintColor = tint;
        }

        private void TintButtons(GameObject[] buttons, Color tint)
        {
            // Walks every slot, not only the first numButtons, so buttons that come into use later
            // already carry the current tint.
            for (int i = 0; i < maxButtons; i++)
            {
                buttons[i].tintColor = tint;
            }
        }

        /// <summary>
        /// Runs on every active Update once 0.1 s has passed since the last press, returning all
        /// objects to the neutral tint for the current mode.
        /// </summary>
        private void RemoveButtonTint()
        {
            xbox360AButton.tintColor = noTint;
            xbox360BButton.tintColor = noTint;
            xbox360XButton.tintColor = noTint;
            xbox360YButton.tintColor = noTint;
            logoAButton.tintColor = noTint;
            logoBButton.tintColor = noTint;
            logoXButton.tintColor = noTint;
            logoYButton.tintColor = noTint;

            for (int i = 0; i < maxButtons; i++)
            {
                aButtons[i].tintColor = noTint;
                bButtons[i].tintColor = noTint;
                xButtons[i].tintColor = noTint;
                yButtons[i].tintColor = noTint;
            }
        }

        private void UpdateBackgroundButtons(GameObject[] buttons)
        {
            // Handles only the first numButtons slots: live ones move and die once they leave
            // buttonKillRect, and dead ones are counted and respawned, so a slot killed on one
            // pass respawns on the next.
            for (int i = 0; i < numButtons; i++)
            {
                if (buttons[i].alive)
                {
                    //change movement
                    buttons[i].position = buttons[i].position + buttons[i].velocity;
                    buttons[i].rotation = buttons[i].rotation + buttons[i].rotationOffset;
                    // Position, rotation and scale all advance by fixed per-call steps, so their
                    // speed follows the update rate rather than elapsed time.
                    buttons[i].SetNextChangingScale(buttonScaleSpeed);

                    //kill the button if it is off screen
                    if (!buttonKillRect.Contains(new Point((int)buttons[i].position.X, (int)buttons[i].position.Y)))
                    {
                        buttons[i].alive = false;
                    }
                }
                else
                {
                    //only count generated buttons while the game is not over
                    if (!gameState.Equals(GameState.GameOver))
                    {
                        // One count is added per respawn across all four pools.
                        generatedBackgroundButtons = generatedBackgroundButtons + 1;
                    }

                    //only track if the user is not playing as a trial user
                    if (!Guide.IsTrialMode)
                    {
                        // The trackers run on every single respawn outside trial mode, not once
                        // per frame.
                        saveData = statManager.TrackGeneratedBackgroundButtons(saveData, generatedBackgroundButtons);

                        saveData = game.challengeManager.CheckButtonCountChallenge(saveData, generatedBackgroundButtons);
                    }

                    //reset random button objects
                    buttons[i].alive = true;
                    // Respawned buttons start at the screen centre with velocity drawn uniformly
                    // per axis; a random value of 0.75 gives 1 px per update on that axis.
                    buttons[i].position = new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2);
                    buttons[i].velocity = new Vector2(MathHelper.Lerp(minButtonVelocity, maxButtonVelocity, (float)random.NextDouble()), MathHelper.Lerp(minButtonVelocity, maxButtonVelocity, (float)random.NextDouble()));
                    buttons[i].rotationOffset = MathHelper.Lerp(minButtonRotation, maxButtonRotation, (float)random.NextDouble());
                    buttons[i].InitializeChangingScale(minButtonScale, maxButtonScale);

                }
            }
        }

        /// <summary>
        /// Draws the 2D overlay in one sprite batch, then the avatar, then the transition fade;
        /// before play starts it only clears to black.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Set on every frame, placing what this screen draws in order with the background,
            // mesh and button components.
            ScreenManager.DrawOrder = game.GameItemsDrawOrder;

            spriteBatch = ScreenManager.SpriteBatch;

            if (playingGame)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                //background
                if (showRightMenuBackdrop)
                {
                    DrawTexture(menuBackdropRight, Color.White, 466, 35, 1.0f);
                }

                if (showLeftMenuBackdrop)
                {
                    DrawTexture(menuBackdropLeft, Color.White, -467, 35, 1.0f);
                }

                //foreground items
                DrawTexture(border, Color.White, 0, 0, 1.0f);

                //draw turn message on screen
                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                // The turn text's backdrop is cut from turnBackdrop as a source rectangle 28 px
                // wider on each side and 12 px taller at top and bottom; 200 x 40 text gives a 256
                // x 64 patch drawn 230 px below the centre.
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
                Vector2 textSize = font.MeasureString(turn);
                Vector2 textPosition = (viewportSize - textSize) / 2;
                Rectangle textRect = new Rectangle((int)textPosition.X - 28, (int)textPosition.Y - 12, (int)textSize.X + 56, (int)textSize.Y + 24);
                spriteBatch.Draw(turnBackdrop, new Vector2(viewport.Width / 2, viewport.Height / 2 + 230), textRect, Color.Gray, 0, new Vector2(textRect.Width / 2, textRect.Height / 2), 1.0f, SpriteEffects.None, 0);

                // Yellow text marks the play-again prompt, white marks either player's turn.
                Color textColor = Color.White;
                if (turn.Equals(Resource.PlayAgain))
                {
                    textColor = Color.Yellow;
                }

                ScreenManager.DrawGameFont(font, turn, 0, 232, 1.1f, textColor, viewPortRect);

                //draw countdown
                if (gameState.Equals(GameState.PlayersTurn) && countDownSeconds >= 0)
                {
                    // Shown only on the player's turn while the countdown has not gone negative.
                    DrawTexture(countdownBackdrop, Color.White, 0, 162, 0.85f);
                    ScreenManager.DrawGameFont(font, countDownSeconds.ToString(), 0, 164, 1.6f, Color.White, viewPortRect);
                }


                //draw xbox360 controller
                xbox360Controller.DrawGameObject(spriteBatch);
                // The guide overlays are drawn after the controller so that they sit on top of it.
                xbox360GuideGray.DrawGameObject(spriteBatch);
                xbox360GuideGreen.DrawGameObject(spriteBatch);
                xbox360GuideRed.DrawGameObject(spriteBatch);
                xbox360AButton.DrawGameObject(spriteBatch);
                xbox360BButton.DrawGameObject(spriteBatch);
                xbox360XButton.DrawGameObject(spriteBatch);
                xbox360YButton.DrawGameObject(spriteBatch);

                //draw controller menu
                DrawTexture(DPadMenu, Color.White, -87, 28, 0.9f);
                // The thumbstick icons reuse the textures loaded for the menu pages.
                DrawTexture(rightControllerThumbstick, Color.White, 77, 28, 0.7f);
                DrawTexture(leftControllerThumbstick, Color.White, -166, -70, 0.7f);
                DrawTexture(logoBackdrop, Color.White, 0, -250, 0.4f);
                logoAButton.DrawGameObject(spriteBatch);
                logoBButton.DrawGameObject(spriteBatch);
                logoXButton.DrawGameObject(spriteBatch);
                logoYButton.DrawGameObject(spriteBatch);
                // The logo text takes the colour logoTintColor stepped to in Update.
                DrawTexture(logoUttons, logoTintColor.getNextColor(), 15, -250, 0.4f);

                if (Guide.IsTrialMode)
                {
                    DrawTexture(trialLogo, Color.White, 0, -172, 0.38f);
                }

                //draw menus
                if (showScoreboard)
                {
                    // Page 1 lists level, lives, high score and button count as label and value
                    // rows 35 px apart, starting at y 237.
                    if (menuNum == 1)
                    {
                        //scoreboard
                        spriteBatch.DrawString(font, Resource.Level, new Vector2(scoreboardOffset, 237f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, "  " + gameLevel.ToString(), new Vector2(scoreboardOffset, 272f), Color.LightCyan, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, Resource.Lives, new Vector2(scoreboardOffset, 307f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, "  " + gameLives.ToString(), new Vector2(scoreboardOffset, 342f), Color.LightCyan, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, Resource.HighScore, new Vector2(scoreboardOffset, 377f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, "  " + saveData.HighScore.ToString(), new Vector2(scoreboardOffset, 412f), Color.LightCyan, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, Resource.ButtonCount, new Vector2(scoreboardOffset, 447f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        spriteBatch.DrawString(font, "  " + generatedBackgroundButtons.ToString(), new Vector2(scoreboardOffset, 482f), Color.LightCyan, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);

                        if (gamer != null)
                        {
                            // The gamer picture goes through DrawTexture, so its offset is
                            // relative to the centre, unlike the scoreboard text.
                            DrawTexture(gamerProfile.GamerPicture, Color.White, gamerPicOffset, -60, 1.3f);
                        }
                    }

                    // Page 2 explains the D-pad controls, with each icon placed 70 px below the
                    // previous one.
                    if (menuNum == 2)
                    {
                        //control menu
                        spriteBatch.DrawString(font, Resource.BrowseMenu, new Vector2(scoreboardOffset, 237f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(DPadUp, Color.White, menuIconOffset, -70, 0.4f);

                        spriteBatch.DrawString(font, Resource.SwitchMenu, new Vector2(scoreboardOffset, 307f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(DPadDown, Color.White, menuIconOffset, 0, 0.4f);

                        spriteBatch.DrawString(font, Resource.HideShowLeft, new Vector2(scoreboardOffset, 377f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(DPadLeft, Color.White, menuIconOffset, 70, 0.4f);

                        spriteBatch.DrawString(font, Resource.HideShowRight, new Vector2(scoreboardOffset, 447), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(DPadRight, Color.White, menuIconOffset, 140, 0.4f);
                    }

                    // Page 3 explains the bumpers and stick clicks handled in HandleInput.
                    if (menuNum == 3)
                    {
                        //game items menu
                        spriteBatch.DrawString(font, Resource.MyAvatar, new Vector2(scoreboardOffset, 237f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(leftBumper, Color.White, menuIconOffset, -70, 0.4f);

                        spriteBatch.DrawString(font, Resource.RandomAvatar, new Vector2(scoreboardOffset, 307f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(rightBumper, Color.White, menuIconOffset, 0, 0.4f);

                        spriteBatch.DrawString(font, Resource.NewBackground, new Vector2(scoreboardOffset, 377f), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(leftThumbstick, Color.White, menuIconOffset, 70, 0.4f);

                        spriteBatch.DrawString(font, Resource.ChangeMusic, new Vector2(scoreboardOffset, 447), Color.White, 0f, new Vector2(0f, 0f), 1.55f, SpriteEffects.None, 0f);
                        DrawTexture(rightThumbstick, Color.White, menuIconOffset, 140, 0.4f);
                    }
                }


                // The sprite batch is ended before the avatar renderer draws, since the avatar is
                // drawn in 3D outside the batch.
                spriteBatch.End();

                //draw avatar
                IList<Matrix> bones = blendedAnimation.BoneTransforms;
                AvatarExpression expression = blendedAnimation.Expression;

                if (showAvatar)
                {
                    // Uses the bone transforms and facial expression of the current blended
                    // animation.
                    avatarRenderer.Draw(bones, expression);
                }

                if (TransitionPosition > 0)
                {
                    // While the screen transitions, the back buffer is faded toward black
                    // according to TransitionAlpha.
                    ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
                }
            }
            else
            {
                ScreenManager.GraphicsDevice.Clear(Color.Black);
            }
        }

        //draw game objects
        void DrawTexture(Texture2D texture, Color color, int widthOffset, int heightOffset, float scale)
        {
            // Draws the texture centred on a point offset from the viewport centre, so an offset
            // of (0, -250) places it 250 px above the middle.
            spriteBatch.Draw(texture, new Vector2(viewPortRect.Width / 2 + widthOffset, viewPortRect.Height / 2 + heightOffset), null, color, 0f, new Vector2(texture.Width / 2, texture.Height / 2), scale, SpriteEffects.None, 0f);
        }

        private void SetModeTint()
        {
            //set tint colors for modes
            switch (saveData.Mode)
            {
                case ModeType.Visible:
                    greenTint = Color.Green;
                    redTint = Color.Red;
                    blueTint = Color.Blue;
                    yellowTint = Color.Gold;
                    noTint = Color.White;
                    break;

                case ModeType.Blackout:
                    greenTint = Color.White;
                    redTint = Color.White;
                    blueTint = Color.White;
                    yellowTint = Color.White;
                    noTint = Color.White;
                    break;
            }
        }

        private void SetBlackoutButtons()
        {
            // Only sprites are swapped; type letters stay the same, so sequence logic is unchanged
            // in Blackout mode.
            for (int i = 0; i < maxButtons; i++)
            {
                aButtons[i].sprite = blackoutButtons[i].sprite;
                bButtons[i].sprite = blackoutButtons[i].sprite;
                xButtons[i].sprite = blackoutButtons[i].sprite;
                yButtons[i].sprite = blackoutButtons[i].sprite;
            }
            
            // All four controller buttons take the same blackout sprite, so they look identical on
            // the controller.
            xbox360AButton.sprite = blackoutButtons[1].sprite;
            xbox360BButton.sprite = blackoutButtons[1].sprite;
            xbox360XButton.sprite = blackoutButtons[1].sprite;
            xbox360YButton.sprite = blackoutButtons[1].sprite;
        }
        
        //stop controller rumble
        private void StopControllerRumble()
        {
            // Vibration set here and by SetControllerRumble stays on until this is called again.
            GamePad.SetVibration(ControllingPlayer.Value, 0f, 0f);
        }

        private void SetControllerRumble(String type)
        {
            // High rumble uses 0.5/0.6 for game over and 0.4/0.5 for a mistake, Low uses 0.2/0.3
            // and 0.1/0.2, and any other setting turns vibration off.
            if (saveData.ControllerRumble.Equals(ControllerRumbleType.High))
            {
                if (type.Equals("game_over"))
                {
                    GamePad.SetVibration(ControllingPlayer.Value, 0.5f, 0.6f);
                }
                else
                {
                     GamePad.SetVibration(ControllingPlayer.Value, 0.4f, 0.5f);
                }
            }
            else if (saveData.ControllerRumble.Equals(ControllerRumbleType.Low))
            {
                
                if (type.Equals("game_over"))
                {
                    GamePad.SetVibration(ControllingPlayer.Value, 0.2f, 0.3f);
                }
                else
                {
                     GamePad.SetVibration(ControllingPlayer.Value, 0.1f, 0.2f);
                }
            }
            else
            {
                GamePad.SetVibration(ControllingPlayer.Value, 0f, 0f);
            }
        }        
    }
}
