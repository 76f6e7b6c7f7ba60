using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// A pool of sprite particles in screen pixels. A subclass sets its texture and the ranges of
    /// its particles in InitializeConstants; AddParticles starts a burst at a point, Update moves
    /// the live particles and returns the spent ones to the pool, and Draw draws them with the
    /// game's sprite batch, fading with age.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        private static Random random = new Random();

        private Game game;
        private int howManyEffects;
        private Texture2D texture;
        private Particle[] particles;
        private Queue<Particle> freeParticles;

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
        protected SpriteBlendMode spriteBlendMode;

        /// <summary>
        /// howManyEffects is how many bursts may be alive at once; the pool holds that many
        /// times maxNumParticles.
        /// </summary>
        public ParticleSystem(Game game, int howManyEffects)
            : base(game)
        {
            this.game = game;
            this.howManyEffects = howManyEffects;
        }

        public static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }

        protected abstract void InitializeConstants();

        /// <summary>
        /// Also called when the system is added to the game's components, which empties the pool.
        /// </summary>
        public override void Initialize()
        {
            InitializeConstants();

            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>();
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }
            texture = game.getContent().Load<Texture2D>(textureFilename);

            base.Initialize();
        }

        /// <summary>
        /// Starts between minNumParticles and maxNumParticles particles at where, as many as the
        /// pool still has free.
        /// </summary>
        public void AddParticles(Vector2 where)
        {
            int numParticles = random.Next(minNumParticles, maxNumParticles + 1);
            for (int i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                InitializeParticle(freeParticles.Dequeue(), where);
            }
        }

        /// <summary>
        /// Sends the particle off in a random direction, with its speed, acceleration, lifetime,
        /// scale and spin each picked within the constants.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where)
        {
            float angle = RandomBetween(0, (float)Math.PI * 2);
            Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

            p.Initialize(where,
                direction * RandomBetween(minInitialSpeed, maxInitialSpeed),
                direction * RandomBetween(minAcceleration, maxAcceleration),
                RandomBetween(minLifetime, maxLifetime),
                RandomBetween(minScale, maxScale),
                RandomBetween(minRotationSpeed, maxRotationSpeed));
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
            Vector2 origin = new Vector2(texture.Width / 2, texture.Height / 2);

            game.SpriteBatch.Begin(spriteBlendMode);
            foreach (Particle p in particles)
            {
                if (p.Active)
                {
                    float age = p.TimeSinceStart / p.Lifetime;
                    Color color = new Color(255, 255, 255, (int)(255 * (1 - age)));
                    game.SpriteBatch.Draw(texture, p.Position, null, color, p.Rotation, origin, p.Scale, SpriteEffects.None, 0.0f);
                }
            }
            game.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
