/*
 * Base of the particle effects. It holds howManyEffects times maxNumParticles particles and reuses
 * the free ones. AddParticles starts a burst at a point, in random directions, with the speeds,
 * accelerations, lifetimes, sizes and spins of the ranges a subclass sets in InitializeConstants.
 * Update moves the live particles by the elapsed seconds and frees the expired ones; Draw draws
 * the live ones with the subclass's blend state, fading them in and out over their lifetime.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ButtonsGame
{
    public abstract class ParticleSystem : DrawableGameComponent
    {
        #region Tuning constants

        /// <summary>
        /// Sprite under Content\Sprites that each particle is drawn with.
        /// </summary>
        protected string textureFilename;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;

        protected float minAcceleration;
        protected float maxAcceleration;

        protected float minLifetime;
        protected float maxLifetime;

        protected float minScale;
        protected float maxScale;

        protected int minNumParticles;
        protected int maxNumParticles;

        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected BlendState spriteBlendMode;

        #endregion

        #region Fields

        Game game;
        int howManyEffects;
        Texture2D texture;
        Vector2 origin;

        Particle[] particles;
        Queue<Particle> freeParticles;

        #endregion

        /// <summary>
        /// Alpha blended effects, such as smoke, draw below the additive ones.
        /// </summary>
        public int AlphaBlendDrawOrder
        {
            get { return game.SmokeDrawOrder; }
        }

        public int AdditiveDrawOrder
        {
            get { return game.ExplosionDrawOrder; }
        }

        protected ParticleSystem(Game game, int howManyEffects)
            : base(game)
        {
            this.game = game;
            this.howManyEffects = howManyEffects;
        }

        /// <summary>
        /// Sets the tuning constants; called once from Initialize.
        /// </summary>
        protected abstract void InitializeConstants();

        public override void Initialize()
        {
            InitializeConstants();

            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(particles.Length);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            base.Initialize();
        }

        protected override void LoadContent()
        {
            texture = game.Content.Load<Texture2D>("Sprites\\" + textureFilename);
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        /// <summary>
        /// Starts a burst of particles at where, their sizes multiplied by scale. When every
        /// particle is in use the burst is cut short.
        /// </summary>
        public void AddParticles(Vector2 where, float scale)
        {
            int numParticles = GameplayScreen.Random.Next(minNumParticles, maxNumParticles + 1);

            for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                Particle p = freeParticles.Dequeue();

                float angle = GameplayScreen.RandomBetween(0, MathHelper.TwoPi);
                Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

                p.Initialize(where,
                    direction * GameplayScreen.RandomBetween(minInitialSpeed, maxInitialSpeed),
                    direction * GameplayScreen.RandomBetween(minAcceleration, maxAcceleration),
                    GameplayScreen.RandomBetween(minLifetime, maxLifetime),
                    GameplayScreen.RandomBetween(minScale, maxScale) * scale,
                    GameplayScreen.RandomBetween(minRotationSpeed, maxRotationSpeed));
            }
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    p.Update(dt);

                    if (!p.Active)
                    {
                        freeParticles.Enqueue(p);
                    }
                }
            }

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (freeParticles.Count == particles.Length)
            {
                return;
            }

            SpriteBatch spriteBatch = game.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Deferred, spriteBlendMode);

            foreach (Particle p in particles)
            {
                if (!p.Active)
                    continue;

                // 0 at the start of its life and 1 at the end: the particle fades in, then out,
                // and grows a little as it ages.
                float normalizedLifetime = p.TimeSinceStart / p.Lifetime;
                float alpha = 4 * normalizedLifetime * (1 - normalizedLifetime);
                float scale = p.Scale * (.75f + .25f * normalizedLifetime);

                spriteBatch.Draw(texture, p.Position, null, Color.White * alpha,
                    p.Rotation, origin, scale, SpriteEffects.None, 0.0f);
            }

            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
