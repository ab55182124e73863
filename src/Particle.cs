/*
 * Holds the state of one particle and advances it by a time step. Initialize resets an instance
 * for reuse with a random starting angle, Update integrates velocity, position and rotation, and
 * Active reports whether its lifetime has run out. Nothing here removes or draws particles, so the
 * caller checks Active and decides.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ButtonsGame
{
    /// <summary>
    /// A particle is our atom of dust, fire, smoke, anything.  It represents a sprite that has
    /// a position, velocity, acceleration, and lifetime.
    /// </summary>
    public class Particle
    {
        //The current position, velocity, and acceleration of the particle.
        public Vector2 Position, Velocity, Acceleration;

        private float lifetime;             //How long the Particle lives, in seconds.
        private float timeSinceStart;       //How long the Particle has been alive, in seconds.
        private float scale;                //Affects the size of the Particle.
        private float rotation;             //Rotation of the particle.
        private float rotationSpeed;        //Rotation speed of the particle.

        public float Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }

        public float TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        //Whether or not the current Particle is actively being drawn.
        public bool Active
        {
            // Uses strict less-than, so a particle initialized with lifetime 0 is inactive at
            // once, and one with lifetime 1 stops being active once the summed dt reaches 1.
            get { return TimeSinceStart < Lifetime; }
        }

        public Particle()
        {
        }

        /// <summary>
        /// Sets up a particle with the given values.
        /// </summary>
        /// <param name="position">The starting position of the Particle.</param>
        /// <param name="velocity">The starting velocity of the Particle.</param>
        /// <param name="acceleration">The acceleration of the Particle.</param>
        /// <param name="lifetime">The maximum duration of the Particle.</param>
        /// <param name="scale">The size multiplier of the Particle.</param>
        /// <param name="rotationSpeed">The rotation speed of the Particle.</param>
        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, 
                               float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            
            //Set the time to zero.
            TimeSinceStart = 0.0f;

            // The starting angle falls anywhere in a full turn, 0 to 2π radians, so particles
            // started together do not all face the same way.
            Rotation = GameplayScreen.RandomBetween(0f, (float)Math.PI * 2);
        }

        /// <summary>
        /// Updates the Particle's position and time alive.
        /// </summary>
        /// <param name="dt">The time elapsed (in seconds).</param>
        public void Update(float dt)
        {
            // Velocity is updated before position, so the step uses the new velocity: from rest
            // with acceleration (0, 10) and dt 0.5, the velocity becomes (0, 5) and the position
            // moves by (0, 2.5).
            Velocity += Acceleration * dt;
            Position += Velocity * dt;

            // Update does not check Active, so it keeps advancing a particle whose lifetime has
            // run out for as long as it is called.
            Rotation += RotationSpeed * dt;

            //Increase the current time.
            TimeSinceStart += dt;
        }
    }
}
