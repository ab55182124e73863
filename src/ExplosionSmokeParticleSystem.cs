/*
 * Configures a smoke variant of the shared ParticleSystem base by filling in its tuning fields.
 * The constructor only forwards game and howManyEffects to the base. InitializeConstants then sets
 * the texture, speed, acceleration, lifetime, scale, burst size, spin and blending that the base
 * works from.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace ButtonsGame
{
    /// <summary>
    /// Custom particle system for creating dark smoke that drifts
    /// slowly upward and fades over time.
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        /// <summary>
        /// Set the particle system constants.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 200;

            minAcceleration = -10;
            maxAcceleration = -50;

            minLifetime = 1.0f;
            maxLifetime = 2.5f;

            minScale = 1.0f;
            maxScale = 2.0f;

            // Each effect spawns between 5 and 10 particles.
            minNumParticles = 5;
            maxNumParticles = 10;

            // Spin ranges from -π/4 to π/4, so particles can turn either way.
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // Alpha blending rather than additive blending lets the dark texture darken what lies
            // behind it.
            spriteBlendMode = BlendState.AlphaBlend;

            DrawOrder = AlphaBlendDrawOrder;
        }
    }
}
