/*
 * Draws one large background texture that drifts, slowly spins, pulses in scale and bounces inside
 * the middle third of the screen, tinted with a fixed or slowly shifting color. Six textures are
 * loaded into GameObject slots, and currentMesh picks the one slot that is updated and drawn,
 * while the other slots stay frozen until selected. The slot is chosen in Initialize before
 * base.Initialize runs LoadContent, and Update needs the slots that LoadContent creates.
 * GenerateNew picks a new slot, whether anything is shown, and the tint, and the newly picked slot
 * keeps whatever motion state it had.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ButtonsGame
{
    public class GameplayScreenMesh : DrawableGameComponent
    {
        /// <summary>
        /// Static, so every instance draws its slots, colors and motion from the same generator.
        /// </summary>
        private static Random random = new Random();

        private ContentManager content;
        private SpriteBatch spriteBatch;
        private Game game;
        private int meshDrawOrder;
        /// <summary>
        /// Holds the shifting tint between frames and is only consulted when meshColor is
        /// ColorType.Random.
        /// </summary>
        RandomColor meshTintRandomColor = new RandomColor();
        private MeshType meshType;
        private ColorType meshColor;
        /// <summary>
        /// Index into backgroundMeshes, from 0 to 5, naming the slot that Update moves and Draw
        /// shows.
        /// </summary>
        private int currentMesh;
        private Rectangle viewPortRect;
        private Rectangle meshBoundingRect;
        private GameObject[] backgroundMeshes;
        private const int maxBackgroundMeshes = 6;
        private const float tintSpeedSlow = 0.001f;
        /// <summary>
        /// Velocities are pixels added on each Update call and are not scaled by elapsed time, so
        /// at 60 updates a second the top speed is 9 pixels a second per axis.
        /// </summary>
        private const float maxBackgroundMeshVelocity = 0.15f;
        private const float minBackgroundMeshVelocity = -0.15f;
        /// <summary>
        /// Radians added to the rotation on each update.
        /// </summary>
        private const float maxBackgroundMeshRotation = 0.00025f;
        private const float minBackgroundMeshRotation = -0.00025f;
        private const float maxBackgroundMeshScale = 1.05f;
        private const float minBackgroundMeshScale = 0.96f;
        /// <summary>
        /// Passed to SetNextChangingScale on every update, while the scale pulses between
        /// minBackgroundMeshScale and maxBackgroundMeshScale.
        /// </summary>
        private const float backgroundMeshScaleSpeed = 0.0025f;

        public GameplayScreenMesh(Game game, int meshDrawOrder, MeshType meshType, ColorType meshColor) : base(game)
        {
            this.game = game;
            this.meshDrawOrder = meshDrawOrder;
            this.meshType = meshType;
            this.meshColor = meshColor;
        }

        public override void Initialize()
        {
            // Runs before base.Initialize, which in XNA calls LoadContent, so the slot is chosen
            // before the textures load.
            currentMesh = GetMeshType(meshType);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            content = Game.Content;
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            viewPortRect = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            backgroundMeshes = new GameObject[maxBackgroundMeshes];

            // Loads Sprites\backgroundTexture1 through backgroundTexture6 into slots 0 to 5, each
            // starting at the viewport center in integer halves, e.g. 400, 240 for an 800 by 480
            // viewport.
            for (int i = 0; i < maxBackgroundMeshes; i++)
                backgroundMeshes[i] = new GameObject(content.Load<Texture2D>("Sprites\\backgroundTexture" + (i + 1)), new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2), 1, false, "empty");
            
            // Middle third of the viewport: for 800 by 480 this spans x 266 to 532 and y 160 to
            // 320, so the starting center point lies inside it.
            meshBoundingRect = new Rectangle(GraphicsDevice.Viewport.Width / 3, GraphicsDevice.Viewport.Height / 3, GraphicsDevice.Viewport.Width / 3, GraphicsDevice.Viewport.Height / 3);
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }

        public override void Draw(GameTime gameTime)
        {
            // DrawOrder is reapplied from the constructor value on every frame.
            this.DrawOrder = meshDrawOrder;
            spriteBatch.Begin();

            // With MeshType.None nothing is drawn, but Update still moves the current slot.
            if (!meshType.Equals(MeshType.None))
            {
                // The tint is set just before drawing, so a Random tint advances once per Draw
                // call.
                SetMeshColor(meshColor, backgroundMeshes[currentMesh], meshTintRandomColor);
                backgroundMeshes[currentMesh].DrawGameObject(spriteBatch);
            }

            spriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            UpdateBackgroundMesh(backgroundMeshes[currentMesh]);

            base.Update(gameTime);
        }

        void UpdateBackgroundMesh(GameObject backgroundMesh)
        {
            // A slot that is not alive gets fresh random motion on this call and only starts
            // moving on the next one.
            if (backgroundMesh.alive)
            {
                backgroundMesh.position += backgroundMesh.velocity;
                backgroundMesh.rotation += backgroundMesh.rotationOffset;

                // Position and rotation advance before the edge checks, so a bounce corrects the
                // step just taken.
                backgroundMesh.SetNextChangingScale(backgroundMeshScaleSpeed);

                // bounce
                if (meshBoundingRect.Bottom <= backgroundMesh.position.Y)
                {
                    // Undoes this step, reverses the Y velocity and steps the other way: with
                    // Bottom 320, y 320.1 and velocity 0.15, y becomes 319.95, the velocity
                    // becomes -0.15, and y ends at 319.8.
                    backgroundMesh.position.Y -= backgroundMesh.velocity.Y;
                    backgroundMesh.velocity.Y = -backgroundMesh.velocity.Y;
                    backgroundMesh.position.Y += backgroundMesh.velocity.Y;
                }
                else if (meshBoundingRect.Top >= backgroundMesh.position.Y)
                {
                    backgroundMesh.position.Y -= backgroundMesh.velocity.Y;
                    backgroundMesh.velocity.Y = -backgroundMesh.velocity.Y;
                    backgroundMesh.position.Y += backgroundMesh.velocity.Y;
                }
                // The horizontal edges are checked apart from the vertical ones, so at a corner
                // both axes flip in the same update.
                if (meshBoundingRect.Right <= backgroundMesh.position.X)
                {
                    backgroundMesh.position.X -= backgroundMesh.velocity.X;
                    backgroundMesh.velocity.X = -backgroundMesh.velocity.X;
                    backgroundMesh.position.X += backgroundMesh.velocity.X;
                }
                else if (meshBoundingRect.Left >= backgroundMesh.position.X)
                {
                    backgroundMesh.position.X -= backgroundMesh.velocity.X;
                    backgroundMesh.velocity.X = -backgroundMesh.velocity.X;
                    backgroundMesh.position.X += backgroundMesh.velocity.X;
                }
            }
            else
            {
                backgroundMesh.alive = true;
                backgroundMesh.position = new Vector2(viewPortRect.Width / 2, viewPortRect.Height / 2);
                // Each axis gets its own speed from -0.15 to 0.15, so a component near zero leaves
                // the mesh almost still along that axis.
                backgroundMesh.velocity = new Vector2(MathHelper.Lerp(minBackgroundMeshVelocity, maxBackgroundMeshVelocity, (float)random.NextDouble()),
                    MathHelper.Lerp(minBackgroundMeshVelocity, maxBackgroundMeshVelocity, (float)random.NextDouble()));
                backgroundMesh.rotationOffset = MathHelper.Lerp(minBackgroundMeshRotation, maxBackgroundMeshRotation, (float)random.NextDouble());

                // Restarts the scale pulse between 0.96 and 1.05.
                backgroundMesh.InitializeChangingScale(minBackgroundMeshScale, maxBackgroundMeshScale);
            }
        }

        void SetMeshColor(ColorType color, GameObject gameObject, RandomColor meshRandomColor)
        {
            // Random advances slowly by tintSpeedSlow, named colors stay fixed, and any value not
            // listed falls back to black.
            if (color.Equals(ColorType.Random))
            {
                meshRandomColor.setNextColor(tintSpeedSlow);
                gameObject.tintColor = meshRandomColor.getNextColor();
            }
            else if (color.Equals(ColorType.Black))
                gameObject.tintColor = Color.Black;
            else if (color.Equals(ColorType.Blue))
                gameObject.tintColor = Color.Blue;
            else if (color.Equals(ColorType.Brown))
                gameObject.tintColor = Color.Brown;
            else if (color.Equals(ColorType.Gray))
                gameObject.tintColor = Color.Gray;
            else if (color.Equals(ColorType.Green))
                gameObject.tintColor = Color.Green;
            else if (color.Equals(ColorType.Orange))
                gameObject.tintColor = Color.Orange;
            else if (color.Equals(ColorType.Pink))
                gameObject.tintColor = Color.Pink;
            else if (color.Equals(ColorType.Purple))
                gameObject.tintColor = Color.Purple;
            else if (color.Equals(ColorType.Red))
                gameObject.tintColor = Color.Red;
            else if (color.Equals(ColorType.Teal))
                gameObject.tintColor = Color.Teal;
            else if (color.Equals(ColorType.White))
                gameObject.tintColor = Color.White;
            else if (color.Equals(ColorType.Yellow))
                gameObject.tintColor = Color.Yellow;
            else
                gameObject.tintColor = Color.Black;
        }

        int GetMeshType(MeshType meshType)
        {
            // Random picks 0 to 5 because Next excludes its upper bound. Type1 to Type6 map to
            // slots 0 to 5, and anything else, MeshType.None included, gives slot 0.
            if (meshType.Equals(MeshType.Random))
                return random.Next(0, maxBackgroundMeshes);
            else if (meshType.Equals(MeshType.Type1))
                return 0;
            else if (meshType.Equals(MeshType.Type2))
                return 1;
            else if (meshType.Equals(MeshType.Type3))
                return 2;
            else if (meshType.Equals(MeshType.Type4))
                return 3;
            else if (meshType.Equals(MeshType.Type5))
                return 4;
            else if (meshType.Equals(MeshType.Type6))
                return 5;
            else
                return 0;
        }

        public void GenerateNew()
        {
            // The range is 0 to 6, and the extra value 6 means no mesh, so the background goes
            // blank one time in seven while slot 0 stays a valid index for Update. Otherwise
            // meshType becomes Random only to mark the mesh as visible, and the slot already
            // picked is kept.
            currentMesh = random.Next(0, maxBackgroundMeshes + 1);

            if (currentMesh == maxBackgroundMeshes)
            {
                currentMesh = 0;
                meshType = MeshType.None;
            }
            else 
                meshType = MeshType.Random;

            // Casts a number from 0 to 12 straight to ColorType, so the result depends on the
            // enum's underlying values.
            meshColor = (ColorType)random.Next(0, 13);
        }
    }
}
