/*
 * Models one rigid link of a tentacle between two joints, keeping its rest length and bend limit
 * and drawing it as a textured quad with a sucker on one edge. The constructor links itself as the
 * upper joint's lower neighbour. below is not set here and must be assigned before Draw or
 * forceApplied run. forceApplied first pulls the lower joint toward the rest length, then clamps
 * the bend against the next segment down, and finally places the upper joint exactly one length
 * from the lower one. Draw reads the same joint positions and shares one four-vertex array between
 * the body and the sucker.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    class Segment
    {
        /// <summary>
        /// Largest sucker edge length in world units; Draw shrinks it to fit shorter segment edges.
        /// </summary>
        public static float SUCKER_SIZE = 8;

        private Game game;
        public Joint above;
        public Joint below;
        private float length;

        private Texture2D squidTexture;
        private Texture2D suckerTexture;
        private VertexPositionNormalTexture[] vertices;
        private VertexDeclaration vertexDeclaration;


        public Segment(Game game, Joint above, float length)
        {
            this.game = game;
            this.above = above;
            this.length = length;

            above.below = this;

            squidTexture = game.getContent().Load<Texture2D>("Resources/texture2");
            suckerTexture = game.getContent().Load<Texture2D>("Resources/sucker");
            // Four corners, reused for both the body quad and the sucker quad on each Draw.
            vertices = new VertexPositionNormalTexture[4];
            vertexDeclaration = new VertexDeclaration(game.getDevice(), VertexPositionNormalTexture.VertexElements);
        }

        /**
         * Draw the tentacle segment, either in reference to a right or left sucker
         */
        public void Draw(Side suckerSide)
        {
            float bottomSize = below.getSize();
            float topSize = above.getSize();
            float angle = getAngle();
            float bottomOffsetDist = below.getOffsetDist();
            float topOffsetDist = -above.getOffsetDist();

            // Draw tentacle
            Vector3 bottomLeft = Util.Relative(below, angle, bottomOffsetDist, -bottomSize);
            Vector3 bottomRight = Util.Relative(below, angle, bottomOffsetDist, bottomSize);
            Vector3 topLeft = Util.Relative(above, angle, topOffsetDist, -topSize);
            Vector3 topRight = Util.Relative(above, angle, topOffsetDist, topSize);

            // Both branches place the same corners but mirror the texture's U coordinate between
            // the left and right sucker sides.
            if (suckerSide == Side.LEFT)
            {
                vertices[3] = new VertexPositionNormalTexture(bottomLeft, new Vector3(0, 0, -1), new Vector2(1, 1));
                vertices[2] = new VertexPositionNormalTexture(topLeft, new Vector3(0, 0, -1), new Vector2(1, 0));
                vertices[1] = new VertexPositionNormalTexture(topRight, new Vector3(0, 0, -1), new Vector2(0, 0));
                vertices[0] = new VertexPositionNormalTexture(bottomRight, new Vector3(0, 0, -1), new Vector2(0, 1));
            }
            else
            {
                vertices[3] = new VertexPositionNormalTexture(bottomLeft, new Vector3(0, 0, -1), new Vector2(0, 1));
                vertices[2] = new VertexPositionNormalTexture(topLeft, new Vector3(0, 0, -1), new Vector2(0, 0));
                vertices[1] = new VertexPositionNormalTexture(topRight, new Vector3(0, 0, -1), new Vector2(1, 0));
                vertices[0] = new VertexPositionNormalTexture(bottomRight, new Vector3(0, 0, -1), new Vector2(1, 1));
            }

            game.getEffect().CurrentTechnique = game.getEffect().Techniques["Textured"];
            game.getEffect().Parameters["xTexture"].SetValue(squidTexture);
            game.getEffect().Begin();
            foreach (EffectPass pass in game.getEffect().CurrentTechnique.Passes)
            {
                pass.Begin();

                game.getDevice().VertexDeclaration = vertexDeclaration;
                // A fan over four vertices gives Length - 2 = 2 triangles, which cover the quad.
                game.getDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, vertices, 0, vertices.Length - 2);

                pass.End();
            }
            game.getEffect().End();

            // Draw sucker
            Vector3 suckerBottom;
            Vector3 suckerTop;
            // The sucker sits on the opposite-named edge: a RIGHT sucker side uses the left
            // corners, and LEFT uses the right ones.
            if (suckerSide == Side.RIGHT)
            {
                suckerBottom = bottomLeft;
                suckerTop = topLeft;
            }
            else
            {
                suckerBottom = bottomRight;
                suckerTop = topRight;
            }

            Vector3 suckerBase = suckerTop - suckerBottom;
            float suckerBaseLength = suckerBase.Length();
            suckerBase.Normalize();
            // Rotating the unit edge a quarter turn counter-clockwise in the XY plane gives the
            // direction in which the sucker extends from the edge.
            Vector3 suckerVertical = new Vector3(-suckerBase.Y, suckerBase.X, 0);

            float suckerSize = Segment.SUCKER_SIZE;
            // Clamp so the sucker never runs past the segment's edge.
            if (suckerBaseLength < suckerSize)
            {
                suckerSize = suckerBaseLength;
            }

            float suckerWidth = suckerSize / 2;
            // The buffer centres the sucker along the edge. With an edge of 15 and a size of 8,
            // buffer is 3.5, so the sucker spans 3.5 to 11.5 along the edge and sticks out 4.
            float suckerBuffer = ((suckerBaseLength - suckerSize) / 2);
            // The two sides grow the sucker in opposite perpendicular directions from the chosen
            // edge.
            if (suckerSide == Side.LEFT)
            {
                bottomLeft = suckerBottom + suckerBase * suckerBuffer;
                bottomRight = bottomLeft + suckerVertical * suckerWidth;
                topRight = bottomRight + suckerBase * suckerSize;
                topLeft = topRight - suckerVertical * suckerWidth;
            }
            else
            {
                bottomRight = suckerBottom + suckerBase * suckerBuffer;
                bottomLeft = bottomRight - suckerVertical * suckerWidth;
                topLeft = bottomLeft + suckerBase * suckerSize;
                topRight = topLeft + suckerVertical * suckerWidth;
            }

            // The body has already been drawn, so the shared array can now hold the sucker's
            // corners.
            vertices[3] = new VertexPositionNormalTexture(bottomLeft, new Vector3(0, 0, -1), new Vector2(0, 1));
            vertices[2] = new VertexPositionNormalTexture(topLeft, new Vector3(0, 0, -1), new Vector2(0, 0));
            vertices[1] = new VertexPositionNormalTexture(topRight, new Vector3(0, 0, -1), new Vector2(1, 0));
            vertices[0] = new VertexPositionNormalTexture(bottomRight, new Vector3(0, 0, -1), new Vector2(1, 1));

            game.getEffect().CurrentTechnique = game.getEffect().Techniques["Textured"];
            game.getEffect().Parameters["xTexture"].SetValue(suckerTexture);
            game.getEffect().Begin();
            foreach (EffectPass pass in game.getEffect().CurrentTechnique.Passes)
            {
                pass.Begin();

                game.getDevice().VertexDeclaration = vertexDeclaration;
                game.getDevice().DrawUserPrimitives(PrimitiveType.TriangleFan, vertices, 0, vertices.Length - 2);

                pass.End();
            }
            game.getEffect().End();
        }

        /**
         * Checks if either joints are trying to move away from one another
         */
        public void forceApplied(GameTime gameTime)
        {
            // At zero elapsed milliseconds no joint has moved, and the divisions below would give
            // infinite or NaN values.
            int dt = gameTime.ElapsedGameTime.Milliseconds;
            if (dt == 0)
            {
                return;
            }
            float dx = getDX();
            float dy = getDY();
            
            // c is the current joint distance, and each delta is the stretch beyond the rest
            // length per millisecond. For example, dx 30, dy 0, length 15 and dt 16 give newdx (30
            // - 15) / 16 = 0.9375 and newdy 0.
            float c = (float)Math.Sqrt(dx * dx + dy * dy);
            float newdx = (dx - (dx * length / c)) / dt;
            float newdy = (dy - (dy * length / c)) / dt;

            // The lower joint is moved first, so the bend and length steps below use its new
            // position.
            below.Move(gameTime, newdx, newdy);

            float myAngle = getAngle();
            float belowAngle;
            // The bend is measured against the segment under the lower joint, or against the
            // bottom joint's own angle when there is none.
            if (below.isBottom())
            {
                belowAngle = below.getAngle();
            }
            else
            {
                belowAngle = below.below.getAngle();
            }

            float relative = myAngle - belowAngle;
            // Wrap into (-pi, pi] so that angles on either side of the ±pi seam compare by their
            // short difference; for example, 3.0 and -3.0 give about -0.28 rather than 6.0.
            while (relative <= -Math.PI)
                relative += (float)Math.PI * 2;
            while (relative > Math.PI)
                relative -= (float)Math.PI * 2;

            // Clamp to the lower joint's allowed bend in either direction.
            float maxBend = below.getMaxBend();
            if (relative < -maxBend)
            {
                relative = -maxBend;
            }
            else if (relative > maxBend)
            {
                relative = maxBend;
            }
            myAngle = belowAngle + relative;

            // Rebuilding the upper joint from the clamped angle also resets the segment to exactly
            // its rest length.
            dx = (float)Math.Cos(myAngle) * length;
            dy = (float)Math.Sin(myAngle) * length;
            Vector3 pos = below.getPosition();
            pos.X += dx;
            pos.Y += dy;
            above.setPosition(pos);
        }

        /**
         * Accessor methods aligning for easier reading
         */
        public float getLength()
        {
            return length;
        }

        private float getDX()
        {
            return above.getPosition().X - below.getPosition().X;
        }

        private float getDY()
        {
            return above.getPosition().Y - below.getPosition().Y;
        }

        public float getAngle()
        {
            return (float)Math.Atan2((above.getPosition().Y - below.getPosition().Y), (above.getPosition().X - below.getPosition().X));
        }

    }
}
