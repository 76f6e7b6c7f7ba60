using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// The bubbles that a sub trails: a few small, slow particles at a time that drift upward.
    /// </summary>
    public class BubbleParticleSystem : ParticleSystem
    {
        public BubbleParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Resources/bubble";
            minInitialSpeed = 20;
            maxInitialSpeed = 50;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 1f;
            maxLifetime = 2f;
            minScale = .3f;
            maxScale = .8f;
            minNumParticles = 1;
            maxNumParticles = 3;
            minRotationSpeed = 0;
            maxRotationSpeed = 0;
            spriteBlendMode = SpriteBlendMode.AlphaBlend;
            DrawOrder = 100;
        }

        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            base.InitializeParticle(p, where);
            // Screen Y grows downward, so a bubble rises with a negative Y speed.
            p.Velocity.Y = -Math.Abs(p.Velocity.Y);
        }
    }
}
