/*
 * Configures the fire of an explosion on the shared ParticleSystem base: a bright, fast and
 * short-lived burst drawn with additive blending above the smoke.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// Custom particle system for creating the flash and fire of an explosion.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        /// <summary>
        /// Set the particle system constants.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "explosion";

            minInitialSpeed = 40;
            maxInitialSpeed = 500;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = .5f;
            maxLifetime = 1.0f;

            minScale = .3f;
            maxScale = 1.0f;

            minNumParticles = 20;
            maxNumParticles = 25;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Additive blending makes overlapping fire brighter.
            spriteBlendMode = BlendState.Additive;

            DrawOrder = AdditiveDrawOrder;
        }
    }
}
