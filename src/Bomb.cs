using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// Dropped by a plane: it keeps the plane's heading and falls under gravity toward the head,
    /// turning nose down as it falls.
    /// </summary>
    class Bomb : Projectile
    {
        Vector3 dir;
        float gravity;

        public Bomb(Game game, Vector3 position, Vector3 target, Vector3 dir, Age age)
            : base(game, position, target)
        {
            // All three ages use the same shape and differ only in texture.
            string[] textures = { "Resources/PrehistoricBomb", "Resources/CurrentBomb", "Resources/FutureBomb" };
            SetTexture(game.getContent().Load<Texture2D>(textures[(int)age]));
            VertexPositionNormalTexture[] v = new VertexPositionNormalTexture[5];
            v[0] = new VertexPositionNormalTexture(new Vector3(0, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
            v[1] = new VertexPositionNormalTexture(new Vector3(0, 10, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
            v[2] = new VertexPositionNormalTexture(new Vector3(10, 10, 0), new Vector3(0, 0, -1), new Vector2(1, 0));
            v[3] = new VertexPositionNormalTexture(new Vector3(15, 5, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
            v[4] = new VertexPositionNormalTexture(new Vector3(10, 0, 0), new Vector3(0, 0, -1), new Vector2(0, 1));
            SetVertices(v);
            gravity = -0.05f;
            this.dir = new Vector3(dir.X, 0, 0);
        }

        public override void UpdatePosition()
        {
            dir.Y += gravity;
            SetRotation((float)Math.Atan2(dir.Y, dir.X));
            SetPosition(GetPosition() + dir);
        }
    }
}
