/*
 * Builds a tentacle as a chain of SEGMENT_COUNT segments from a base joint (bottom) to a tip joint
 * (top), lays the chain out in a curve, and steers the tip on each update. Update reads one
 * controller side's stick, keys and trigger. It then chases a nearby enemy, sways idly after a
 * spell without input, or moves the tip by the stick, while the joints and segments carry the rest
 * of the chain. SetPosition and Draw both walk the chain upward from bottom through each segment's
 * above link.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Kraken
{
    class Tentacle
    {
        public static int SEGMENT_COUNT = 20;
        public static int SEGMENT_LENGTH = 15;
        public static float MAX_SPEED = 1.0f;
        public static float MAX_ATTACK_SPEED = 2.0f;
        public static float MAX_ATTACK_DIST = 75.0f;
        /// <summary>
        /// Milliseconds without input before the idle sway starts. idleTime starts at this value,
        /// so a new tentacle sways from the first update.
        /// </summary>
        public static int IDLE_START_TIME = 3000;

        private Game game;
        private Joint top;
        private Joint bottom;

        private Side suckerSide;
        private Side controllerSide;
        private Enemy target;
        private int idleTime = IDLE_START_TIME;

        public Tentacle(Game game, Vector3 startPos, float angle, Side suckerSide, Side controllerSide)
        {
            this.game = game;
            this.suckerSide = suckerSide;
            this.controllerSide = controllerSide;

            top = new Joint(game);
            Joint below = top;

            // Joints are created tip first, so the last one created becomes the base.
            for (int i = 0; i < SEGMENT_COUNT; i++)
            {
                Segment seg = new Segment(game, below, SEGMENT_LENGTH);
                below = new Joint(game, seg);
            }
            bottom = below;
            bottom.setAngle(angle);
            bottom.setPosition(startPos);

            below = bottom;
            Segment segment = null;
            float x = bottom.getPosition().X;
            float y = bottom.getPosition().Y;
            int jointIndex = 0;
            while (!below.isTop()) {
                // SEGMENT_COUNT * 3 / 4 is integer 15 for 20 segments, so the offset is sin(i * pi
                // / 15). It is 0 at the base, peaks near joint 7 or 8 and turns negative after
                // joint 15, giving an S-shaped curl that is mirrored for a RIGHT sucker side.
                float dir = (float)Math.Sin(jointIndex * Math.PI / (SEGMENT_COUNT * 3 / 4));
                if (suckerSide == Side.RIGHT) {
                    dir *= -1;
                }
                dir += angle;


                segment = below.above;
                below = segment.above;

                x += (float)Math.Cos(dir) * segment.getLength();
                y += (float)Math.Sin(dir) * segment.getLength();
                // Each joint is placed one segment length from the previous one along the curved
                // direction.
                below.setPosition(new Vector3(x, y, 0f));

                jointIndex++;
            }
        }

        public void SetPosition(Vector3 pos)
        {
            // Every joint moves by the same offset, so the shape is kept and only the base lands
            // on pos.
            Vector3 move = pos - bottom.getPosition();
            bottom.setPosition(bottom.getPosition() + move);
            Joint below = bottom;
            while (below.above != null)
            {
                Segment seg = below.above;
                below = seg.above;
                below.setPosition(below.getPosition() + move);
            }
        }

        public Vector3 GetPosition()
        {
            return bottom.getPosition();
        }

        public void Update(GameTime gameTime)
        {
            GamePadState pad = GamePad.GetState(PlayerIndex.One);
            KeyboardState key = Keyboard.GetState();
            float aimX, aimY;
            bool boost;
            // Keys override the stick on each axis. A/D and W/S go with the left stick and
            // trigger, and the arrow keys go with the right.
            if (controllerSide == Side.LEFT) {
                aimX = pad.ThumbSticks.Left.X;
                aimY = pad.ThumbSticks.Left.Y;
                if (key.IsKeyDown(Keys.A)) {
                    aimX = -1;
                }
                else if (key.IsKeyDown(Keys.D)) {
                    aimX = 1;
                }

                if (key.IsKeyDown(Keys.W)) {
                    aimY = 1;
                }
                else if (key.IsKeyDown(Keys.S)) {
                    aimY = -1;
                }

                boost = pad.Triggers.Left > 0.5;
            } else {
                aimX = pad.ThumbSticks.Right.X;
                aimY = pad.ThumbSticks.Right.Y;
                if (key.IsKeyDown(Keys.Left)) {
                    aimX = -1;
                }
                else if (key.IsKeyDown(Keys.Right)) {
                    aimX = 1;
                }

                if (key.IsKeyDown(Keys.Up)) {
                    aimY = 1;
                }
                else if (key.IsKeyDown(Keys.Down)) {
                    aimY = -1;
                }

                boost = pad.Triggers.Right > 0.5;
            }

            // Idle time grows only on updates with no aim, no boost and no held target; anything
            // else resets it to zero.
            if (aimX == 0f && aimY == 0f && !boost && target == null)
            {
                idleTime += gameTime.ElapsedGameTime.Milliseconds;
            }
            else
            {
                idleTime = 0;
            }

            // A boost locks a target only when the closest enemy is within MAX_ATTACK_DIST of the
            // tip; otherwise any current target is kept.
            if (boost == true)
            {
                Vector3 tp = top.getPosition();
                // The map returns null once no enemy is left; then there is nothing to attack.
                Enemy closest = game.GetMap().getClosestEnemy(tp);
                if (closest != null && (tp - closest.GetPosition()).Length() < MAX_ATTACK_DIST)
                {
                    target = closest;
                }
            }

            if (target != null)
            {
                top.MoveTowards(target, gameTime, MAX_ATTACK_SPEED);

                Vector3 tp = top.getPosition();
                Vector3 cp = target.GetPosition();
                float dist = (tp - cp).Length();
                // The check follows the move, so the tip still takes one step toward a target that
                // has just crashed, died or moved out of range.
                if (target.GetState() == EnemyState.Crashing || target.GetState() == EnemyState.Killed || dist > MAX_ATTACK_DIST) {
                    target = null;
                }
            }
            else if (idleTime >= IDLE_START_TIME)
            {
                float destBase = (controllerSide == Side.LEFT)
                    ? (float)Math.PI 
                    : 0;

                // Seconds since the sway began, folded into a 4-second cycle: t in [0, 2] gives t
                // - 1, and t in (2, 4) gives 3 - t, a triangle wave from -1 to 1 and back. At t =
                // 0.5 rotBase is -0.5, so the aim is destBase - pi/16.
                float idleTimeAfter = ((float)(idleTime - IDLE_START_TIME)) / 1000;
                float rotBase = (idleTimeAfter % 4);
                if (rotBase > 2)
                {
                    rotBase -= 2;
                    rotBase *= -1;
                    rotBase += 1;
                }
                else
                {
                    rotBase -= 1;
                }
                float rotMax = (float)Math.PI / 8;
                float destAngle = destBase + (rotBase * rotMax);

                // The sway target is 200 units from the base, pointing left for a left controller
                // and right for a right one; the tip moves toward it at half MAX_SPEED.
                float offset = 200;
                Vector3 basePos = bottom.getPosition();
                float destX = (basePos.X + ((float)Math.Cos(destAngle) * offset));
                float destY = (basePos.Y + ((float)Math.Sin(destAngle) * offset));
                Vector3 dest = new Vector3(destX, destY, 0);
                top.MoveTowards(dest, gameTime, 0.5f * MAX_SPEED);
            }
            else
            {
                top.Move(gameTime, aimX * MAX_SPEED, aimY * MAX_SPEED);
            }
        }

        public void Draw()
        {
            // Drawing starts at the base joint, then draws each segment before its upper joint.
            Joint below = bottom;
            below.Draw(suckerSide);

            while (below.above != null)
            {
                Segment seg = below.above;
                below = seg.above;
                seg.Draw(suckerSide);
                below.Draw(suckerSide);
            }
        }
    }
}
