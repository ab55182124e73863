/*
 * A drawable component that draws rows of A, B, X and Y button sprites at the background-buttons
 * draw order. The constructor fills each array with default objects, but numButtons starts at 0,
 * so nothing is drawn until setBackgroundButtons supplies arrays and a count.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;


namespace ButtonsGame
{
    public class GameplayScreenButtons : Microsoft.Xna.Framework.DrawableGameComponent 
    {
        GameObject[] aButtons;
        GameObject[] bButtons;
        GameObject[] xButtons;
        GameObject[] yButtons;

        SpriteBatch spriteBatch;

        int numButtons;

        Game game;


        public GameplayScreenButtons(Game game,int maxButtons)
            : base(game)
        {
            this.game = game;
            aButtons = new GameObject[maxButtons];
            bButtons = new GameObject[maxButtons];
            xButtons = new GameObject[maxButtons];
            yButtons = new GameObject[maxButtons];

            for (int i = 0; i < maxButtons; i++)
            {
                aButtons[i] = new GameObject();
                bButtons[i] = new GameObject();
                xButtons[i] = new GameObject();
                yButtons[i] = new GameObject();
            }
        }

        #region Initialization
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
        }
        #endregion

        public override void Draw(GameTime gameTime)
        {
            // Takes its layer from Game's shared draw-order values; 200 is the same value as
            // ExplosionDrawOrder.
            DrawOrder = game.BackgroundButtonsDrawOrder;
            spriteBatch.Begin();

            // numButtons must not exceed the length of any of the four arrays, or the loop indexes
            // past the end.
            for (int i = 0; i < numButtons; i++)
            {
                aButtons[i].DrawGameObject(spriteBatch);
                bButtons[i].DrawGameObject(spriteBatch);
                xButtons[i].DrawGameObject(spriteBatch);
                yButtons[i].DrawGameObject(spriteBatch);
            }

            spriteBatch.End();
        }

        public void setBackgroundButtons(GameObject[] aButtons,GameObject[] bButtons,GameObject[] xButtons,GameObject[] yButtons,int numButtons)
        {
            this.numButtons = numButtons;
           
            // Stores the caller's array references, so later changes the caller makes to those
            // arrays appear in the next Draw; the arrays built in the constructor are dropped.
            this.aButtons = aButtons;
            this.bButtons = bButtons;
            this.xButtons = xButtons;
            this.yButtons = yButtons;
           
        }
    }
}
