using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// A boat that sails along the surface, fires cannon shots at the monster's head and, once
    /// crashing, drifts with the blow and sinks.
    /// </summary>
    class Boat : Enemy
    {
        private Age age;
        private int fireRate;
        private int FIRE_SPEED = 2000;

        public Boat(Game game, GraphicsDevice device, Vector3 position, Vector3 dir, float scale, float speed, string mod, Effect effect, float width)
            : base(game, device, position, dir, scale, speed, mod, effect, width)
        {
            LoadGraphicsContent(mod);

            SetState(EnemyState.Moving);

            // Any other model path leaves age at its default, Prehistoric.
            switch (mod)
            {
                case "Resources/P_Boat":
                    age = Age.Prehistoric;
                    break;
                case "Resources/Boat":
                    age = Age.Current;
                    break;
                case "Resources/F_Boat":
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
            if (state == EnemyState.Moving)
            {
                position += dir * speed;
            }

            if (state == EnemyState.Crashing)
            {
                position.X += dir.X * (speed / 2);
                position.Y -= speed;
            }

            // As with planes, the cooldown runs in every state. Shots leave only inside a window
            // on the way in: from -300 to -100 on X when heading right, from 100 to 300 when
            // heading left.
            if (fireRate <= 0)
            {
                if ((dir.X > 0 && position.X > -300 && position.X < -100) || (dir.X < 0 && position.X < 300 && position.X > 100))
                {
                    game.GetMap().addProjectile(new Cannon(game, position, game.GetMap().getHead().getPosition(), dir, age));
                    fireRate = FIRE_SPEED;
                }
            }
            else
            {
                fireRate -= gameTime.ElapsedGameTime.Milliseconds;
            }

            base.Update(gameTime);
        }
    }
}
