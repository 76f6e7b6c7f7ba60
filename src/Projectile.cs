/*
 * Update first lets the subclass move the shot through UpdatePosition and the setters, then tests
 * the new position against the head before the play-area bounds, so a shot that reaches the head
 * near the edge still deals damage. Draw renders the fan with the game's shared effect, turned
 * about Z by the rotation the subclass set and moved to the position, and then resets the effect's
 * world.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// The base of torpedoes, bombs and cannon shots: a five-vertex fan that the subclass moves
    /// toward the kraken's head. It is Done once it reaches the head, which costs health, or once
    /// it has left the play area; the map then removes it.
    /// </summary>
    public abstract class Projectile
    {
        /// <summary>
        /// A hit is a 3D distance from the head's position below 50, measured after the move; a
        /// shot 30 across and 40 below the head is exactly 50 away and not yet a hit.
        /// </summary>
        public static float HIT_RADIUS = 50.0f;
        public static int DAMAGE = 10;

        private Game game;
        private Vector3 position;
        private Vector3 target;
        private float rotation;
        private Texture2D texture;
        private VertexPositionNormalTexture[] vertices;
        private VertexDeclaration vertexDeclaration;
        private ProjectileState state;

        public Projectile(Game game, Vector3 position, Vector3 target)
        {
            this.game = game;
            this.position = position;
            this.target = target;
            // Built once per shot from the game's device; Draw hands it to the device before each
            // DrawUserPrimitives call.
            vertexDeclaration = new VertexDeclaration(game.getDevice(), VertexPositionNormalTexture.VertexElements);
            state = ProjectileState.Moving;
        }

        public void SetTexture(Texture2D texture)
        {
            this.texture = texture;
        }

        public void SetVertices(VertexPositionNormalTexture[] vertices)
        {
            this.vertices = vertices;
        }

        public Vector3 GetPosition()
        {
            return position;
        }

        public void SetPosition(Vector3 position)
        {
            this.position = position;
        }

        public Vector3 GetTarget()
        {
            return target;
        }

        public void SetRotation(float rotation)
        {
            this.rotation = rotation;
        }

        public ProjectileState GetState()
        {
            return state;
        }

        public abstract void UpdatePosition();

        public void Update(GameTime gameTime)
        {
            // A spent shot stays Done until it is removed, and returning here keeps it from moving
            // or taking health a second time.
            if (state == ProjectileState.Done)
            {
                return;
            }
            UpdatePosition();

            if ((position - game.GetMap().getHead().getPosition()).Length() < HIT_RADIUS)
            {
                state = ProjectileState.Done;
                game.GetMap().updateHealth(-DAMAGE);
            }
            else if (Math.Abs(position.X) > Enemy.PLAY_AREA_X || Math.Abs(position.Y) > Enemy.PLAY_AREA_Y)
            {
                state = ProjectileState.Done;
            }
        }

        public void Draw()
        {
            Effect effect = game.getEffect();
            effect.CurrentTechnique = effect.Techniques["Textured"];
            // Rotation comes before translation, so the fan turns about its own local origin
            // (vertex 0 of a bomb) and not about the world origin.
            effect.Parameters["xWorld"].SetValue(Matrix.CreateRotationZ(rotation) * Matrix.CreateTranslation(position));
            effect.Parameters["xTexture"].SetValue(texture);

            effect.Begin();
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Begin();
                game.getDevice().VertexDeclaration = vertexDeclaration;
                // A fan of n vertices gives n - 2 triangles that all share vertex 0, so the five
                // vertices make three triangles; SetVertices must have been called before the
                // first Draw.
                game.getDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, vertices, 0, vertices.Length - 2);
                pass.End();
            }
            effect.End();

            // The tentacles draw with the same effect and expect its world to be the identity.
            effect.Parameters["xWorld"].SetValue(Matrix.Identity);
        }
    }
}
