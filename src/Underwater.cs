using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// UnderWater class - generates a sub at a certain depth
    /// </summary>
    internal class UnderWater : Enemy
    {

        // Duration of time to add a new bubble.
        private const float TimeBetweenBubbles = 0.1f;
        private const float TimeBetweenExplosions = 0.5f;

        /// <summary>
        /// This is the torpedo interval in milliseconds. fireRate counts down from it.
        /// </summary>
        private int FIRE_SPEED = 4000;

        // bubbles and explosion used on death sequence
        private BubbleParticleSystem bubbles;
        private ExplosionParticleSystem explosion;

        // various counters
        private float timeTillBubble;
        private float timeTillExplosion;
        private int count;

        // age of this sub
        private Age age;

        // how frequently to fire towards player
        private int fireRate;

        // overriden constructor
        public UnderWater(Game game, GraphicsDevice device, Vector3 position, Vector3 dir, float scale, float speed, string mod, Effect effect, float width)
            : base(game, device, position, dir, scale, speed, mod, effect, width)
        {
            LoadGraphicsContent(mod);

            // bubbles and explosions when sub is sunk
            bubbles = new BubbleParticleSystem(game, 5);
            explosion = new ExplosionParticleSystem(game, 1);

            count = 0;

            this.bubbles.Initialize();

            // default state is moving - subs can't "fall"
            SetState(EnemyState.Moving);

            // initialize how long until it "fires" at the player
            switch (mod)
            {
                // Only these three model paths set an era. Any other path leaves age at its
                // default, Prehistoric.
                case "Resources/seathingy":
                    age = Age.Prehistoric;
                    break;
                case "Resources/Sub":
                    age = Age.Current;
                    break;
                case "Resources/F_Sub":
                    age = Age.Future;
                    break;
            }
            fireRate = FIRE_SPEED;
        }

        public override void SetState(EnemyState state)
        {
            this.state = state;
        }

        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            switch (state) 
            {
                case EnemyState.Moving:
                    // if all goes according to plan add bubbles to the game components
                    if(!game.Components.Contains(bubbles)){
                        game.Components.Add(bubbles);
                    }
                    // The movement is per frame and not scaled by dt, so the sub's speed depends
                    // on the frame rate.
                    position += dir * speed;    
                    break;
                case EnemyState.Crashing:
                    // and explosions when it's sunk
                    if (!game.Components.Contains(explosion))
                    {
                        game.Components.Add(explosion);
                    }
                    UpdateExplosions(dt);
                    break;
                // otherwise nothing needs updating
            }

            // Bubbles keep spawning in every state, including while crashing and after being
            // killed.
            UpdateBubbles(dt);

            // attempt to discharge a torpedo every FIRE_SPEED milliseconds
            if (fireRate <= 0)
            {
                // check if body is in clear firing range
                if ((dir.X > 0 && position.X < 100)|| (dir.X < 0 && position.X > -100))
                {
                    game.GetMap().addProjectile(new Torpedo(game, position, game.GetMap().getHead().getPosition(), age));
                    fireRate = FIRE_SPEED;
                }
            }
            else
            {
                fireRate -= gameTime.ElapsedGameTime.Milliseconds;
            }
            base.Update(gameTime);
        }

        // spits out a bubble every so seconds to let you know they're alive
        private void UpdateBubbles(float dt)
        {
            timeTillBubble -= dt;
            if (timeTillBubble < 0)
            {
                // set originating position of bubbles near sub
                Vector2 pos = Vector2.Zero;
                // This converts world coordinates to screen pixels. The origin moves to the
                // viewport centre and Y is flipped. Example: on a 1024x768 viewport, position
                // (200, -100) with width 40 gives (732, 464) after the 20 pixel drop.
                if (position.X > 0)
                {
                    pos.X = position.X + width / 2;
                    pos.X += device.Viewport.Width / 2;
                }
                else
                {
                    pos.X = position.X - width / 2;
                    pos.X += device.Viewport.Width / 2;
                }
                pos.Y = device.Viewport.Height / 2 - position.Y;
                pos.Y -= 20; // drop them by 20 to appear to be coming from an air vent
                bubbles.AddParticles(pos);
                timeTillBubble = TimeBetweenBubbles;
            }
        }

        // kills the sub
        private void UpdateExplosions(float dt)
        {
            // timeTillExplosion starts at 0, so the first Crashing frame explodes straight away.
            timeTillExplosion -= dt;
            if (timeTillExplosion < 0)
            {
                // The second expiry, 0.5 s after the single explosion, marks the sub Killed
                // instead of spawning another.
                if (count > 0)
                {
                    state = EnemyState.Killed;
                    return;
                }
                // set the origin of the explosion to the centre of the sub
                Vector2 pos = Vector2.Zero;
                if (position.X > 0)
                {
                    pos.X = position.X + width / 2;
                    pos.X += device.Viewport.Width / 2;
                }
                else
                {
                    pos.X = position.X - width / 2;
                    pos.X += device.Viewport.Width / 2;
                }
                pos.Y = device.Viewport.Height / 2 - position.Y;
                explosion.AddParticles(pos);
                timeTillExplosion = TimeBetweenExplosions;
                count++;
            }
        }
    }
}
