/*
 * Builds a projectile drawn as a five-point textured outline whose texture follows the Age. Each
 * UpdatePosition call moves it one unit straight toward its target and turns it to face roughly
 * along its path. The shape and texture go to the Projectile base through SetTexture and
 * SetVertices, and movement uses the base's GetTarget, GetPosition, SetPosition and SetRotation.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Kraken
{
    class Torpedo : Projectile
    {
        public Torpedo(Game game, Vector3 position, Vector3 target, Age age) : base(game, position, target)
        {
            // Only the three listed ages replace this one-element array.
            VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[1];
            switch (age)
            {
                case Age.Prehistoric:
                      SetTexture(game.getContent().Load<Texture2D>("Resources/PrehistoricTorpedo"));
                      vertices = new VertexPositionNormalTexture[5];
                      // Each age uses the same outline, a 10 by 10 body from the origin with a
                      // point out to (15, 5), so the nose faces +X; only the texture differs.
                      vertices[0] = new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[1] = new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[2] = new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0));
                      vertices[3] = new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                      vertices[4] = new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                break;
                case Age.Current:
                      SetTexture(game.getContent().Load<Texture2D>("Resources/CurrentTorpedo"));
                      vertices = new VertexPositionNormalTexture[5];
                      vertices[0] = new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[1] = new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[2] = new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0));
                      vertices[3] = new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                      vertices[4] = new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                break;
                case Age.Future:
                      SetTexture(game.getContent().Load<Texture2D>("Resources/FutureTorpedo"));
                      vertices = new VertexPositionNormalTexture[5];
                      vertices[0] = new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[1] = new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                      vertices[2] = new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0));
                      vertices[3] = new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                      vertices[4] = new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
                      break;
            }

            SetVertices(vertices);
        }

        public override void UpdatePosition()
        {
            // Set the towards vector 
            Vector3 towards = GetTarget() - GetPosition();
            // After normalizing, the torpedo advances one world unit per call whatever the
            // distance.
            towards.Normalize();
            SetPosition(GetPosition() + towards);
            // The angle is taken from the unit direction with 1 added to or taken from X, which
            // turns the torpedo less than its full heading. For towards (0.6, 0.8) it gives
            // atan2(0.8, 1.6), about 0.46 radians, against about 0.93 for the true heading.
            if (towards.X > 0)
            {
                SetRotation((float)Math.Atan2(towards.Y, towards.X + 1));
            }
            else
            {
                SetRotation((float)Math.Atan2(towards.Y, towards.X - 1));
            }

            
        }
    }
}
