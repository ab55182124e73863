/*
 * Awards achievements and announces them. Gameplay calls the Check methods with its SaveData; each
 * challenge still marked No whose condition holds is set to Yes and its number queued, and the
 * same object is returned for the caller to keep. Draw takes at most one number off the queue
 * every five seconds, plays a chime and shows a centred banner with that challenge's text, so
 * awards made together appear one after another. LoadContent must run before Draw, which uses the
 * font, texture and sprite batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    public class ChallengeManager : DrawableGameComponent
    {
        private ContentManager content;
        private Game game;

        /// <summary>
        /// Challenge numbers waiting for their banner, in award order; Draw is the only reader.
        /// </summary>
        private Queue<int> completedChallenges = new Queue<int>();

        /// <summary>
        /// Starts empty so Draw can measure it before any award.
        /// </summary>
        private string challengeDescription="";

        private Texture2D challengeCompleteTexture;
        private SpriteFont font;
        /// <summary>
        /// How long the current banner stays up; zero until the first award, so the first queued
        /// challenge shows at once.
        /// </summary>
        private TimeSpan challengeCompleteWaitTime = new TimeSpan();
        /// <summary>
        /// Game time at which the current banner started.
        /// </summary>
        private TimeSpan challengeCompleteTime = new TimeSpan();
        private Viewport viewport;
        private SpriteBatch spriteBatch;

        public ChallengeManager(Game game) : base(game)
        {
            this.game = game;
            challengeCompleteWaitTime = TimeSpan.FromSeconds(0);
        }


        /// <summary>
        /// Each check only runs while its challenge is No and sets it to Yes, so a challenge is
        /// queued at most once per save.
        /// </summary>
        public SaveData CheckTrialChallenges(SaveData saveData, int level) 
        {
            //Challenge 11          
            if (saveData.Challenge11.Equals(ChallengeType.No) && saveData.Level4Count == 2)
            {
                saveData.Challenge11 = ChallengeType.Yes;
                completedChallenges.Enqueue(11);
            }

            //Challenge 12
            if (saveData.Challenge12.Equals(ChallengeType.No) && level==4 && saveData.Mode.Equals(ModeType.Blackout))
            {

                saveData.Challenge12 = ChallengeType.Yes;
                completedChallenges.Enqueue(12);
            }

            return saveData;
        }

        /// <summary>
        /// All conditions are checked in one pass, so several awards on a single call are queued in
        /// ascending order. The counter challenges fire only on a call where the counter equals its
        /// target exactly (Level5CountBlackout 20, Level10Count 20, Level20Count 10), so this needs
        /// calling whenever those counters change.
        /// </summary>
        public SaveData CheckChallenges(SaveData saveData, int level, int lives)
        {           
            
            //Challenge 1
            if(saveData.Challenge1.Equals(ChallengeType.No) && saveData.Difficulty.Equals(DifficultyType.Easy) 
                && lives==0 && level<5)
            {
                saveData.Challenge1 = ChallengeType.Yes;
                completedChallenges.Enqueue(1);
            }

            //Challenge 2
            if (saveData.Challenge2.Equals(ChallengeType.No) && level == 20 && saveData.Mode.Equals(ModeType.Blackout)
                &&saveData.Difficulty.Equals(DifficultyType.Legend))
            {
                saveData.Challenge2 = ChallengeType.Yes;
                completedChallenges.Enqueue(2);
            }
            //Challenge 3
            if (saveData.Challenge3.Equals(ChallengeType.No) && lives>=7 )
            {
                saveData.Challenge3 = ChallengeType.Yes;
                completedChallenges.Enqueue(3);
            }
            //Challenge 4
            if (saveData.Challenge4.Equals(ChallengeType.No) && level == 10 && saveData.Mode.Equals(ModeType.Blackout))
            {
                saveData.Challenge4 = ChallengeType.Yes;
                completedChallenges.Enqueue(4);
            }
            //Challenge 5
            if (saveData.Challenge5.Equals(ChallengeType.No) && saveData.Level5CountBlackout == 20)
            {
                saveData.Challenge5 = ChallengeType.Yes;
                completedChallenges.Enqueue(5);
            }

            //Challenge 6
            if (saveData.Challenge6.Equals(ChallengeType.No) && saveData.Level10Count == 20)
            {
                saveData.Challenge6 = ChallengeType.Yes;
                completedChallenges.Enqueue(6);
            }

            //Challenge 7
            if (saveData.Challenge7.Equals(ChallengeType.No) && saveData.Level20Count == 10)
            {
                saveData.Challenge7 = ChallengeType.Yes;
                completedChallenges.Enqueue(7);
            }

            //Challenge 8
            if (saveData.Challenge8.Equals(ChallengeType.No) && level == 15 && saveData.Difficulty.Equals(DifficultyType.Normal))
            {
                saveData.Challenge8 = ChallengeType.Yes;
                completedChallenges.Enqueue(8);
            }

            //Challenge 9
            if (saveData.Challenge9.Equals(ChallengeType.No) && level == 30 && saveData.Difficulty.Equals(DifficultyType.Hero))
            {
                saveData.Challenge9 = ChallengeType.Yes;
                completedChallenges.Enqueue(9);
            }


            return saveData;
        }

        public SaveData CheckButtonCountChallenge(SaveData saveData, long buttonCount)
        {
            //Challenge 10
            if (saveData.Challenge10.Equals(ChallengeType.No) && buttonCount>2009) 
            {
                saveData.Challenge10 = ChallengeType.Yes;
                completedChallenges.Enqueue(10);
            }
            return saveData;
        }

        protected override void LoadContent()
        {
            // Uses the game's shared ContentManager, so unloading it releases every asset loaded
            // through it, not only this component's.
            content = Game.Content;
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font = content.Load<SpriteFont>("Fonts\\GameFont");
            challengeCompleteTexture = content.Load<Texture2D>("Sprites\\changingBackDrop");
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            // Read every frame so the component tracks the game's current value.
            DrawOrder = game.ChallengeCompleteDrawOrder;

            spriteBatch.Begin();

            viewport = GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

            Vector2 textSize;

            // The banner is sized to whichever string is longer in characters, measured in the
            // game font.
            if (challengeDescription.Length > Resource.ChallengeCompleted.Length)
            {
                textSize = font.MeasureString(challengeDescription);
            }
            else
            {
                textSize = font.MeasureString(Resource.ChallengeCompleted);
            }


            Vector2 textPostion = (viewportSize - textSize) / 2;


            // Pads the text by 32 pixels on each side and 16 above and below, so 300×40 text gives
            // a 364×72 area. It serves as the source rectangle, choosing which part of the texture
            // is sampled; DrawTexture sets where it lands.
            Rectangle textRect = new Rectangle((int)textPostion.X - 32, (int)textPostion.Y - 16, (int)textSize.X + 64, (int)textSize.Y + 32);

            // A new banner starts only after the previous one has run its time and something is
            // queued, so at most one challenge is taken per frame and each is shown for five
            // seconds.
            if (gameTime.TotalGameTime - challengeCompleteTime > challengeCompleteWaitTime && completedChallenges.Count != 0)
            {
                challengeCompleteWaitTime = TimeSpan.FromSeconds(5);
                challengeCompleteTime = gameTime.TotalGameTime;
                challengeDescription = GetChallengeDescription(completedChallenges.Dequeue());
                game.soundBank.PlayCue("challengeChime");
            }

            if (gameTime.TotalGameTime - challengeCompleteTime < challengeCompleteWaitTime)
            {

                // The backdrop sits 288 pixels below the screen centre, with the heading at 278
                // and the description at 303 drawn over it.
                DrawTexture(challengeCompleteTexture, Color.White, textRect, 0, 288, 1.0f);
                DrawGameFont(font, Resource.ChallengeCompleted, 278, 1.1f, Color.White);
                DrawGameFont(font, challengeDescription, 303, 1.1f, Color.White);


            }

            spriteBatch.End();
        }



        private void DrawGameFont(SpriteFont font, string text, int heightOffset, float scale, Color color)
        {
            // Half the measured size as origin centres the text on the given point at any scale.
            Vector2 fontOrigin = font.MeasureString(text);
            spriteBatch.DrawString(font, text, new Vector2(viewport.Width / 2, viewport.Height / 2 + heightOffset), color, 0f, new Vector2(fontOrigin.X / 2, fontOrigin.Y / 2), scale, SpriteEffects.None, 0f);

        }

        private void DrawTexture(Texture2D texture, Color color, Rectangle rect, int widthOffset, int heightOffset, float scale)
        {
            // Centring the origin on the source area places the backdrop's middle at the target
            // point.
            spriteBatch.Draw(texture, new Vector2(viewport.Width / 2 + widthOffset, viewport.Height / 2 + heightOffset), rect, color, 0.0f, new Vector2(rect.Width / 2, rect.Height / 2), scale, SpriteEffects.None, 0f);
        }

        /// <summary>
        /// Maps challenge numbers 1 to 12 to their text; any other number gives an empty string.
        /// </summary>
        private string GetChallengeDescription(int Num)
        {
            switch (Num)
            {
                case 1:
                    return Resource.Challenge1;
                case 2:
                   return Resource.Challenge2;
                case 3:
                    return Resource.Challenge3;
                case 4:
                    return Resource.Challenge4;
                case 5:
                    return Resource.Challenge5;
                case 6:
                    return Resource.Challenge6;
                case 7:
                    return Resource.Challenge7;
                case 8:
                   return Resource.Challenge8;
                case 9:
                    return Resource.Challenge9;
                case 10:
                    return Resource.Challenge10;
                case 11:
                   return Resource.Challenge11;
                case 12:
                    return Resource.Challenge12;

            }
            return "";
        }
    }
}
