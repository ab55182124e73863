/*
 * Clears the whole graphics device each frame with one background color, either a fixed color
 * taken from the save data or a slowly drifting random tint. The color starts from the saved
 * setting and GenerateNew can later replace it with a random pick. Draw copies its draw order from
 * the game on every call, then runs SetBackGroundColor, which maps the current color to a single
 * Clear call.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace ButtonsGame
{
    public class GameplayScreenBackground : DrawableGameComponent
    {
            // Static
            static Random random = new Random();

            // Game
            Game game;

            // Constants
            const float tintSpeedSlow = 0.001f;
            
            // Background Color
            ColorType color;
            /// <summary>
            /// Holds the running tint for the Random setting; it is advanced once per Draw, so the
            /// color shifts gradually over many frames.
            /// </summary>
            RandomColor backGroundColor = new RandomColor();

            public GameplayScreenBackground(Game game, SaveData saveData) :
                  base(game)
            {
                  // The saved setting is copied once here; after construction only GenerateNew
                  // changes it.
                  color = saveData.BackgroundColor;
                  
                  this.game = game;
            }

            public override void Draw(GameTime gameTime)
            {
                // Background Color
                DrawOrder = game.BackgroundColorDrawOrder;
                SetBackGroundColor(color);
            }

            private void SetBackGroundColor(ColorType color)
            {
                  // For Random the tint is stepped by tintSpeedSlow before it is read, so each
                  // frame moves the color a little further; any value not listed in these branches
                  // clears to black.
                  if (color.Equals(ColorType.Random))
                  {
                        // Background Color
                        backGroundColor.setNextColor(tintSpeedSlow);
                        this.game.GraphicsDevice.Clear(backGroundColor.getNextColor());

                  }
                  else if (color.Equals(ColorType.Black))
                        this.game.GraphicsDevice.Clear(Color.Black);
                  else if (color.Equals(ColorType.Blue))
                        this.game.GraphicsDevice.Clear(Color.Blue);
                  else if (color.Equals(ColorType.Brown))
                        this.game.GraphicsDevice.Clear(Color.Brown);
                  else if (color.Equals(ColorType.Gray))
                        this.game.GraphicsDevice.Clear(Color.Gray);
                  else if (color.Equals(ColorType.Green))
                        this.game.GraphicsDevice.Clear(Color.Green);
                  else if (color.Equals(ColorType.Orange))
                        this.game.GraphicsDevice.Clear(Color.Orange);
                  else if (color.Equals(ColorType.Pink))
                        this.game.GraphicsDevice.Clear(Color.Pink);
                  else if (color.Equals(ColorType.Purple))
                        this.game.GraphicsDevice.Clear(Color.Purple);
                  else if (color.Equals(ColorType.Red))
                        this.game.GraphicsDevice.Clear(Color.Red);
                  else if (color.Equals(ColorType.Teal))
                        this.game.GraphicsDevice.Clear(Color.Teal);
                  else if (color.Equals(ColorType.White))
                        this.game.GraphicsDevice.Clear(Color.White);
                  else if (color.Equals(ColorType.Yellow))
                        this.game.GraphicsDevice.Clear(Color.Yellow);
                  else
                        this.game.GraphicsDevice.Clear(Color.Black);
            }

            public void GenerateNew()
            {
                  // The upper bound of Random.Next is exclusive, so values 0 to 12 are produced
                  // and cast straight to ColorType; a value that matches none of the branches in
                  // SetBackGroundColor clears to black.
                  color = (ColorType)random.Next(0, 13);
            }
    }
}
