/*
 * Holds one particle's motion state. Update steps it by dt with simple Euler integration,
 * Initialize resets it for reuse, and Active reports whether its lifetime has run out.
 */
using System;
using Microsoft.Xna.Framework;

namespace Kraken
{
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        private float lifetime;
        private float timeSinceStart;
        private float scale;
        private float rotation;
        private float rotationSpeed;

        public float Lifetime
        {
            set { lifetime = value; }
            get { return lifetime; }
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

        public bool Active
        {
            // False as soon as elapsed time reaches Lifetime; a Lifetime of 0 or less is inactive
            // right after Initialize.
            get { return TimeSinceStart < Lifetime; }
        }

        /// <summary>
        /// Resets every field, including elapsed time, so an instance can be reused. The starting
        /// rotation comes from ParticleSystem.RandomBetween over 0 to 2π.
        /// </summary>
        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
        {
            this.Position = position;
            this.Velocity = velocity;
            this.Acceleration = acceleration;
            this.Lifetime = lifetime;
            this.Scale = scale;
            this.RotationSpeed = rotationSpeed;
            TimeSinceStart = 0.0f;
            Rotation = ParticleSystem.RandomBetween(0.0f, (float)Math.PI * 2f);
        }

        public void Update(float dt)
        {
            // Velocity is updated before position, so the position step uses the new velocity.
            // With velocity (0,0), acceleration (0,10) and dt 0.5, velocity becomes (0,5) and
            // position moves by (0,2.5). Update keeps running past the lifetime; callers check
            // Active.
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;
            TimeSinceStart += dt;
        }
    }
}
