/*
 * Builds a cannonball that flies in a ballistic arc and turns to face its direction of travel. The
 * constructor picks a texture by age, sets a five-vertex outline and sets the starting velocity.
 * UpdatePosition runs once per update: it pulls the vertical speed down by gravity, turns the
 * sprite and then moves it by the velocity. Below a set height it stops moving sideways and sinks
 * slowly.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    class Cannon:Projectile
    {
        /// <summary>
        /// Velocity in world units per update, added to the position with no time scaling.
        /// </summary>
        Vector3 dir;
        /// <summary>
        /// Change in vertical speed on each update; negative pulls the shot down.
        /// </summary>
        float gravity;
        public Cannon(Game game, Vector3 position, Vector3 target, Vector3 dir, Age age)
            : base(game, position, target)
        {
            // Any age other than the three cases leaves this as a single default vertex.
            VertexPositionNormalTexture[] v = new VertexPositionNormalTexture[1];
            switch (age)
            {
                // The three ages share the same five-point outline, facing along -Z; only the
                // texture changes.
                case Age.Prehistoric:
                    SetTexture(game.getContent().Load<Texture2D>("Resources/PrehistoricCannon"));
                    v = new VertexPositionNormalTexture[5];
                    v[0] = (new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[1] = (new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[2] = (new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0)));
                    v[3] = (new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    v[4] = (new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    break;
                case Age.Current:
                    SetTexture(game.getContent().Load<Texture2D>("Resources/CurrentCannon"));
                    v = new VertexPositionNormalTexture[5];
                    v[0] = (new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[1] = (new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[2] = (new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0)));
                    v[3] = (new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    v[4] = (new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    break;
                case Age.Future:
                    SetTexture(game.getContent().Load<Texture2D>("Resources/FutureCannon"));
                    v = new VertexPositionNormalTexture[5];
                    v[0] = (new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[1] = (new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0)));
                    v[2] = (new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0)));
                    v[3] = (new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    v[4] = (new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1)));
                    break;
            }
            SetVertices(v);
            gravity = -0.05f;
            // Horizontal speed is twice the given X, and every shot starts rising at 3 whatever
            // the input. For example, dir.X 1 gives (2, 3, 0).
            this.dir = new Vector3(dir.X * 2, 3, 0);
        }

        public override void UpdatePosition()
        {
            // Starting from 3, vertical speed drops by 0.05 per update until it is no longer above
            // -5, about 160 updates. This caps the falling speed.
            if (dir.Y > -5)
            {
                dir.Y += gravity;
            }
            // Below -130 the velocity is forced to (0, -0.5) after gravity is applied. The shot
            // then sinks straight down at a steady speed and keeps its last rotation.
            if (this.GetPosition().Y < -130)
            {
                dir.Y = -0.5f;
                dir.X = 0;
            }
            else if (dir.X > 0)
            {
                // Adding 1 to X flattens the angle a little. For example, velocity (2, 3) gives
                // Atan2(3, 3), which is 45 degrees.
                SetRotation((float)Math.Atan2(dir.Y, dir.X + 1));
            }
            else
            {
                // This branch covers X of zero as well, so a shot with no sideways speed is angled
                // as if it were moving left.
                SetRotation((float)Math.Atan2(dir.Y, dir.X - 1));
            }
            SetPosition(GetPosition() + dir);
        }
    }
}
