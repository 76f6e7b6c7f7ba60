using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Kraken
{
    public class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Resources/explosion";
            // how fast does the particle move?
            minInitialSpeed = 40;
            maxInitialSpeed = 100;
            // the particle are never accelerated
            minAcceleration = 0;
            // InitializeParticle replaces this with a deceleration anyway.
            maxAcceleration = 0;
            // how long does the particle lifetime?
            minLifetime = 0.5f;
            maxLifetime = 1f;
            // how large is the paticle?
            minScale = .3f;
            maxScale = 1;
            // how much particle do we launch for each call to AddParticle?
            minNumParticles = 20;
            maxNumParticles = 25;
            // how fast and in what direction does the particle spin?
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
            spriteBlendMode = SpriteBlendMode.AlphaBlend;
            DrawOrder = 100;
        }
        protected override void InitializeParticle(Particle p, Vector2 where)
        {
            // The base call must run first, since it sets the Velocity and Lifetime used next.
            // Dividing by Lifetime (at least 0.5) stops the particle exactly as it expires: 100
            // over 0.5 s gives 200 per second.
            base.InitializeParticle(p, where);
            // the acceleration is set to be in the oposite direction of the velocity: decceleration
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
    }
}
