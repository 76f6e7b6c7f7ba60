/*
 * Models one joint in a chain of joints and segments. Each joint keeps a position and a size,
 * links to the segment above and below it, and the bottom joint also keeps a stored angle.
 * Movement enters through MoveTowards or Move, which shift the position by a per-millisecond
 * velocity and then pass the change to the segment below through forceApplied. The enemy overload
 * also tests the path swept that frame against the enemy's bounding sphere. Angles are derived on
 * demand from neighbouring segments and joints, and Draw turns their difference into a five-vertex
 * fan for the top joint or a single triangle for every other joint.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace Kraken
{
    /// <summary>
    /// A joint built with the one-argument constructor starts as the top of the chain and owns five
    /// vertices. A joint built from a segment owns three. Draw depends on that pairing, because its
    /// top branch writes vertices[4].
    /// </summary>
    class Joint
    {
        /// <summary>
        /// Both values are public and writable, but they are read only in the constructors, so
        /// changing them affects only joints built afterwards.
        /// </summary>
        public static int START_SIZE = 6;
        public static float SIZE_INCREASE_RATE = .07f;

        private float size;
        private Vector3 position;

        public Segment above;
        public Segment below;

        /// <summary>
        /// Read directly only for the bottom joint, where setAngle sets it; other joints derive
        /// their angle from their neighbours.
        /// </summary>
        private float angle;
        /// <summary>
        /// Stays zero for the top joint; this class never reads it except through getMaxBend.
        /// </summary>
        private float maxBend;

        private Game game;
        private Texture2D squidTexture;
        /// <summary>
        /// Reused buffer that Draw overwrites on every call.
        /// </summary>
        private VertexPositionNormalTexture[] vertices;
        private VertexDeclaration vertexDeclaration;

        public Joint(Game game)
        {
            this.above = null;
            this.size = START_SIZE;
            this.maxBend = 0;
            this.game = game;
            this.vertices = new VertexPositionNormalTexture[5];
            this.vertexDeclaration = new VertexDeclaration(game.getDevice(), VertexPositionNormalTexture.VertexElements);
            this.squidTexture = game.getContent().Load<Texture2D>("Resources/texture2");
        }

        public Joint(Game game, Segment above)
        {
            this.above = above;
            // Links the segment back to this joint, so the chain is doubly linked as soon as the
            // joint exists.
            above.below = this;
            float lengthAbove = above.getLength();
            // Size grows down the chain: with a joint of size 6 above and a segment of length 10,
            // this joint gets 6 + 0.07 * 10 = 6.7.
            this.size = above.above.getSize() + SIZE_INCREASE_RATE * lengthAbove;

            // The limit grows with the length of the segment above and shrinks as this joint gets
            // larger. Being twice an arctangent, it stays below π.
            this.maxBend = 2 * (float)Math.Atan(lengthAbove / (Segment.SUCKER_SIZE / 2) / (this.size));
            this.game = game;
            this.squidTexture = game.getContent().Load<Texture2D>("Resources/texture2");
            this.vertices = new VertexPositionNormalTexture[3];
            this.vertexDeclaration = new VertexDeclaration(game.getDevice(), VertexPositionNormalTexture.VertexElements);
        }

        public bool MoveTowards(Enemy enemy, GameTime gameTime, float maxSpeed)
        {
            Vector3 target = enemy.GetPosition();
            // The old position is kept so the whole path travelled this frame, not just its end
            // point, is tested against the enemy.
            Vector3 oldPosition = new Vector3(this.position.X, this.position.Y, this.position.Z);
            MoveTowards(target, gameTime, maxSpeed);

            BoundingSphere boundingSphere = enemy.getBoundingSphere();
            bool enemyHit = Util.lineSphereIntersection(oldPosition, position, boundingSphere);
            if (enemyHit)
            {
                // The enemy receives this frame's displacement vector.
                enemy.Die(position - oldPosition);
            }
            return enemyHit;
        }

        public void MoveTowards(Vector3 target, GameTime gameTime, float maxSpeed)
        {
            // Only X and Y reach Move, so any Z part of the direction is dropped after
            // normalizing. The planar speed equals maxSpeed only when target and position share
            // the same Z.
            Vector3 diff = target - position;
            diff.Normalize();
            diff *= maxSpeed;
            Move(gameTime, diff.X, diff.Y);
        }

        // Move [this] by a vector with components [vx] and [vy].
        //
        // This works by simply shifting the position of our [Joint]
        // by that amount and then calling [Segment.forceApplied] on
        // the segment below.
        public void Move(GameTime gameTime, float vx, float vy)
        {
            // Velocities are in units per millisecond: vx of 0.1 over a 16 ms frame moves the
            // joint 1.6 units.
            int elapsedMillis = gameTime.ElapsedGameTime.Milliseconds;
            // The bottom joint has no segment below to notify and is left in place; within this
            // class, only setPosition moves it.
            if (!this.isBottom())
            {
                this.position.X += vx * elapsedMillis;
                this.position.Y += vy * elapsedMillis;
                // Runs after the shift so the segment below sees the new position.
                this.below.forceApplied(gameTime);
            }
        }

        // Draw this joint around its position: the top joint as a
        // textured fan, every other joint as a textured triangle whose
        // texture coordinates depend on [suckerSide].
        public void Draw(Side suckerSide)
        {
            if (isTop())
            {
                // Equals size / √2, so with size 6 the diagonal points use about 4.24 on each
                // axis, at the same distance 6 as the axis points.
                float curveTriangleSide = (float)Math.Sqrt((size * size) / 2);
                vertices[4] = new VertexPositionNormalTexture(Util.Relative(this, 0, -this.size), new Vector3(0, 0, -1), new Vector2(0, 1));
                vertices[3] = new VertexPositionNormalTexture(Util.Relative(this, curveTriangleSide, -curveTriangleSide), new Vector3(0, 0, -1), new Vector2(0, 1));
                vertices[2] = new VertexPositionNormalTexture(Util.Relative(this, this.size, 0), new Vector3(0, 0, -1), new Vector2(0, 0));
                vertices[1] = new VertexPositionNormalTexture(Util.Relative(this, curveTriangleSide, curveTriangleSide), new Vector3(0, 0, -1), new Vector2(1, 1));
                vertices[0] = new VertexPositionNormalTexture(Util.Relative(this, 0, this.size), new Vector3(0, 0, -1), new Vector2(1, 0));

                game.getEffect().CurrentTechnique = game.getEffect().Techniques["Textured"];

                game.getEffect().Parameters["xTexture"].SetValue(squidTexture);

                game.getEffect().Begin();
                foreach (EffectPass pass in game.getEffect().CurrentTechnique.Passes)
                {
                    pass.Begin();
                   
                    game.getDevice().VertexDeclaration = vertexDeclaration;
                    // Five fan vertices produce three triangles, hence Length - 2.
                    game.getDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, vertices, 0, vertices.Length - 2);

                    pass.End();
                }
                game.getEffect().End(); 
                
            }
            else
            {
                // segmentAngle follows the segment above. jointAngle follows the segment below, or
                // the stored angle at the bottom. Vertex 2 is placed along the first, vertices 1
                // and 0 along the second, pushed in opposite directions by offsetDist.
                float segmentAngle = above.getAngle();
                float jointAngle = isBottom() ? this.angle : below.getAngle();
                float offsetDist = getOffsetDist();
                // The sign of the wrapped difference picks which side vertex 2 lies on. suckerSide
                // changes only the U texture coordinates, mirroring the texture.
                if (getAngleDiff() < 0)
                {
                    if (suckerSide == Side.LEFT)
                    {
                        vertices[2] = new VertexPositionNormalTexture(Util.Relative(this, segmentAngle, offsetDist, size), new Vector3(0, 0, -1), new Vector2(1, 1));
                        vertices[1] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, size), new Vector3(0, 0, -1), new Vector2(1, 0));
                        vertices[0] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, -size), new Vector3(0, 0, -1), new Vector2(0, 0));
                    }
                    else
                    {
                        vertices[2] = new VertexPositionNormalTexture(Util.Relative(this, segmentAngle, offsetDist, size), new Vector3(0, 0, -1), new Vector2(0, 1));
                        vertices[1] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, size), new Vector3(0, 0, -1), new Vector2(0, 0));
                        vertices[0] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, -size), new Vector3(0, 0, -1), new Vector2(1, 0));
                    }

                }
                else
                {
                    if (suckerSide == Side.LEFT)
                    {
                        vertices[2] = new VertexPositionNormalTexture(Util.Relative(this, segmentAngle, offsetDist, -size), new Vector3(0, 0, -1), new Vector2(0, 1));
                        vertices[1] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, size), new Vector3(0, 0, -1), new Vector2(1, 0));
                        vertices[0] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, -size), new Vector3(0, 0, -1), new Vector2(0, 0));
                    }
                    else
                    {
                        vertices[2] = new VertexPositionNormalTexture(Util.Relative(this, segmentAngle, offsetDist, -size), new Vector3(0, 0, -1), new Vector2(1, 1));
                        vertices[1] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, size), new Vector3(0, 0, -1), new Vector2(0, 0));
                        vertices[0] = new VertexPositionNormalTexture(Util.Relative(this, jointAngle, -offsetDist, -size), new Vector3(0, 0, -1), new Vector2(1, 0));
                    }
                }



                game.getEffect().CurrentTechnique = game.getEffect().Techniques["Textured"];
                
                game.getEffect().Parameters["xTexture"].SetValue(squidTexture);
                
                game.getEffect().Begin();
                    
                foreach (EffectPass pass in game.getEffect().CurrentTechnique.Passes)
                {
                    pass.Begin();
                    game.getDevice().VertexDeclaration = vertexDeclaration;
                    // Three vertices make one triangle.
                    game.getDevice().DrawUserPrimitives(PrimitiveType.TriangleList, vertices, 0, vertices.Length / 3);

                    
                    pass.End();
                }
                game.getEffect().End();
            }

        }

        public bool isTop()
        {
            return this.above == null;
        }

        public bool isBottom()
        {
            return this.below == null;
        }

        public float getSize()
        {
            return size;
        }

        public float getMaxBend()
        {
            return maxBend;
        }

        public void setAngle(float angle)
        {
            // Other joints derive their angle from neighbours, so a stored value there would be
            // ignored.
            if (!this.isBottom())
                throw new Exception("setAngle() should only be called on the bottom joint");
            this.angle = angle;
        }

        public Vector3 getPosition()
        {
            return position;
        }

        public void setPosition(Vector3 position)
        {
            this.position = position;
        }

        // Angle of this node, returned in light of below/above considerations.
        public float getAngle()
        {
            if (this.below == null)
                return this.angle;
            if (this.above == null)
            {
                // The top joint takes the angle of the segment below it.
                return this.below.getAngle();
            }
            // A middle joint points from the joint below to the joint above, skipping its own
            // position, so it lies along the chord of the bend.
            float xComp = (this.above.above.position.X - this.below.below.position.X);
            float yComp = (this.above.above.position.Y - this.below.below.position.Y);
            return (float)Math.Atan2(yComp, xComp);
        }

        public float getAngleDiff()
        {
            if (isTop())
                return 0f;
            float segmentAngle = above.getAngle();
            float jointAngle = isBottom() ? this.angle : below.getAngle();
            float angleDiff = segmentAngle - jointAngle;
            // Wraps the difference into (-π, π]. For example, 3.0 - (-3.0) = 6.0 becomes about
            // -0.283 after one subtraction of 2π.
            while (angleDiff <= -Math.PI)
                angleDiff += (float)(2 * Math.PI);
            while (angleDiff > (float)Math.PI)
                angleDiff -= (float)(2 * Math.PI);
            return angleDiff;
        }

        // Computes the offset distance from this joint, which
        // tells us where to draw a 3rd point off of the joint
        // based on the angle difference between segments.
        public float getOffsetDist()
        {
            float angleDiff = getAngleDiff();
            if (angleDiff < 0)
                angleDiff = -angleDiff;
            // With size 6 and a difference of π/2, tan(π/4) = 1 gives 6. The value grows without
            // bound as the difference nears π.
            return this.size * (float)Math.Tan(angleDiff / 2);
        }

    }
}
