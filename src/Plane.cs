/*
 * Moves an enemy plane sideways with a vertical bob and a rocking roll, drops bombs at the head's
 * position while inside a horizontal window, and switches to a tumbling fall with a smoke trail
 * once set to Crashing. The constructor picks the bombs' Age from the model path and starts in
 * Moving. SetState and Update share state, rotation and the fire countdown. Update ends by calling
 * the base Enemy update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Kraken
{
    class Plane : Enemy
    {
        /// <summary>
        /// Seconds between smoke puffs while crashing; UpdateSmokePlume resets timeTillPuff to this
        /// after each puff.
        /// </summary>
        protected const float TimeBetweenSmokePlumePuffs = 0.1f;

        protected double angle;
        /// <summary>
        /// rot accumulates the roll applied about X, and inc is the signed per-update roll step
        /// that the sway reverses.
        /// </summary>
        protected float rot;
        protected float inc;
        protected SmokePlumeParticleSystem smokePlume;
        protected float timeTillPuff;

        private Age age;
        /// <summary>
        /// Milliseconds left before the next bomb may drop; it counts down from FIRE_SPEED.
        /// </summary>
        int fireRate;
        int FIRE_SPEED = 1000;

        public Plane(Game game, GraphicsDevice device, Vector3 position, Vector3 dir, float scale, float speed, string mod, Effect effect, float width)
            : base(game, device, position, dir, scale, speed, mod, effect, width)
        {
            LoadGraphicsContent(mod);
            this.angle = 0;
            this.rot = 0;
            // The roll step is pi/1000 radians per update; the sway in Update reverses it once
            // the roll passes about 5.6 degrees either way.
            this.inc = (float)Math.PI / 1000.0f;

            SetState(EnemyState.Moving);

  
            this.smokePlume = new SmokePlumeParticleSystem(game, 20);
            this.smokePlume.Initialize();
            
            // Only these three model paths set an age; any other path leaves age at its default
            // value.
            switch (mod)
            {
                case "Resources/P_Plane": age = Age.Prehistoric; 
                    break;
                case "Resources/F_Plane": age = Age.Future; 
                    break;
                case "Resources/Plane": age = Age.Current; 
                    break;
            }
            fireRate = FIRE_SPEED;
        }

        public override void SetState(EnemyState state) {
            this.state = state;
            if (this.state == EnemyState.Crashing) {
                // The Contains check keeps the smoke system from being registered twice if
                // Crashing is set again.
                if (!game.Components.Contains(smokePlume)) {
                    game.Components.Add(smokePlume);
                }

                if (this.state == EnemyState.Crashing)
                {
                    // Each call with Crashing tilts the plane a further pi/8 about Z.
                    rotation *= Matrix.CreateRotationZ((float)Math.PI / 8.0f);
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (state == EnemyState.Moving)
            {
                angle += 0.05f;
                position += dir * speed;
                // The sine is added to Y on each update, so it acts as a vertical velocity
                // swinging between -0.25 and +0.25 units per update.
                position.Y += (float)Math.Sin(angle) / 4.0f;

                // The bound is pi/32, about 0.098 radians. The check runs before the step is
                // added, so rot can pass the bound by one step before it turns back.
                if (rot < -5.625 * Math.PI / 180.0 || rot > 5.625 * Math.PI / 180.0)
                {
                    inc = -inc;
                }
                rot += inc;
                rotation *= Matrix.CreateRotationX(inc);
            }



            if (state == EnemyState.Crashing)
            {
                // A crashing plane tumbles pi/64 about X per update, keeps half its horizontal
                // speed and sinks an extra 3 units per update.
                rotation *= Matrix.CreateRotationX((float)Math.PI / 64.0f);

                position.X += dir.X * (speed / 2.0f);
                position.Y += dir.Y * speed - 3.0f;

                float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                UpdateSmokePlume(dt);
            }

            if (fireRate <= 0)
            {
                // Heading right, a bomb drops only while X is between -300 and 50; heading left,
                // only while X is between 50 and 300. Outside that window the countdown stays at
                // or below zero, so the plane fires as soon as it enters.
                if ((dir.X > 0 && position.X > -300 && position.X < 50) || (dir.X < 0 && position.X < 300 && position.X > 50))
                {
                    game.GetMap().addProjectile(new Bomb(game, position, game.GetMap().getHead().getPosition(), dir, age));
                    fireRate = FIRE_SPEED;
                }
            }
            else
            {
                fireRate -= gameTime.ElapsedGameTime.Milliseconds;
            }

            base.Update(gameTime);
        }

        /**
         * Update smoke plume, added after a certain time has passed
         * dt - delta time
         */
        protected void UpdateSmokePlume(float dt)
        {
            this.timeTillPuff -= dt;

            if (this.timeTillPuff < 0)
            {
                Vector2 particlePos = Vector2.Zero;
                // Converts world coordinates to screen pixels: the world origin sits at the
                // viewport centre and world Y points up, so Y is flipped. The width shifts the
                // puff to one side of the plane.
                particlePos.X = this.position.X + this.width + this.device.Viewport.Width / 2;
                particlePos.Y = this.device.Viewport.Height / 2 - this.position.Y;

                // Add new particles
                this.smokePlume.AddParticles(particlePos);

                // reset cooldown
                this.timeTillPuff = TimeBetweenSmokePlumePuffs;
            }
        }
    }
}
