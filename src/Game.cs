#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;


using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.Storage;

#endregion

namespace ButtonsGame
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;

        private ScreenManager screenManager;
        public MusicPlayer musicPlayer;
        public ChallengeManager challengeManager;
        public StorageDeviceManager storageDeviceManager;
        public AudioEngine audioEngine;
        public SoundBank soundBank;



        public WaveBank waveBank;

        private SpriteBatch spriteBatch;
        public SpriteBatch SpriteBatch
        {
            get { return spriteBatch; }
        }


        #region video declarations

        Video video;
        VideoPlayer player;
        Texture2D videoTexture;

        private bool playIntroVideo = true;
        private bool isGameStarted;

        #endregion

        #region Drawing Order
        public int BackgroundColorDrawOrder = 1;
        public int BackMeshDrawOrder = 50;
        public int SmokeDrawOrder = 100;
        public int ExplosionDrawOrder = 200;
        public int BackgroundButtonsDrawOrder = 200;
        public int FrontMeshDrawOrder = 250;
        public int GameItemsDrawOrder = 300;
        public int ChallengeCompleteDrawOrder = 350;
        #endregion

        #region Buttons Highscore Component Initialzation
        public bool isHighscoreComponentDeviceSet;
        public HighscoreComponent hsc;
        private bool initializeHSC = true;
        #endregion

        public Game()
        {
            Content.RootDirectory = "Content";
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Components.Add(new GamerServicesComponent(this));
            
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            video = Content.Load<Video>(@"Video\T_CymeVelStudios");

            // Get the VideoPlayer object.
            player = new VideoPlayer();

            #region Audio Initializaiton
            // Instantiate the audio components.
            audioEngine = new AudioEngine(@"Content\Audio\ButtonsAudio.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Audio\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Audio\Sound Bank.xsb");
            #endregion

           
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            Content.Unload();

            Components.Remove(screenManager);
            Components.Remove(musicPlayer);
            Components.Remove(challengeManager);
            Components.Remove(storageDeviceManager);
          
            Components.Remove(hsc);

          
            audioEngine.Dispose();
            waveBank.Dispose();
            soundBank.Dispose();
  
          
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //Play Intro Video and then initialize manager/screens
            if (player.State == MediaState.Stopped && playIntroVideo)
            {
                player.Play(video);

                playIntroVideo = false;
            }
            if (player.State == MediaState.Stopped && !isGameStarted)
            {
                //ScreenManager Initialize 
                screenManager = new ScreenManager(this);
                Components.Add(screenManager);

                //Background initialize
                screenManager.AddScreen(new BackgroundScreen(this), null);

                //Welcome screen
                screenManager.AddScreen(new Welcome(this), null);

                //Initialize ChallengeManager
                challengeManager = new ChallengeManager(this);
                Components.Add(challengeManager);
          

                isGameStarted = true;
            }

            #region Buttons Highscore Component Initialzation

            if (!isHighscoreComponentDeviceSet && storageDeviceManager != null && storageDeviceManager.Device != null && storageDeviceManager.Device.IsConnected)
            {
                if (initializeHSC)
                {
                    hsc = new HighscoreComponent(this, null, "Buttons Save");
                }

                hsc.setHighscoreDevice(storageDeviceManager.Device);
                if (initializeHSC)
                {
                    Components.Add(hsc);
                }
              

                initializeHSC = false;
                isHighscoreComponentDeviceSet = true;

            }
            #endregion


            // Update the audio engine.
            audioEngine.Update();


            base.Update(gameTime);

        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {

            GraphicsDevice.Clear(Color.CornflowerBlue);

            if (player.State != MediaState.Stopped)
            {
                videoTexture = player.GetTexture();
            }


            //Show the video
            Rectangle screen = new Rectangle(GraphicsDevice.Viewport.X,
            GraphicsDevice.Viewport.Y,
            GraphicsDevice.Viewport.Width,
            GraphicsDevice.Viewport.Height);

            if (videoTexture != null)
            {
                // Use the default SpriteSortMode.
                spriteBatch.Begin();

                spriteBatch.Draw(videoTexture, screen, Color.White);

                // End the sprite batch drawing.
                spriteBatch.End();


            }

            base.Draw(gameTime);
        }
    }
}
