/*
 * Sets the constants of a particle system for smoke: three to six puffs per burst, each living two
 * to three seconds and turning at up to a quarter pi either way.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Kraken
{
    /// <summary>
    /// The smoke that a crashing plane trails: slow, spinning puffs that spread.
    /// </summary>
    public class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(Game game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Resources/smoke";
            minInitialSpeed = 20;
            maxInitialSpeed = 60;
            minAcceleration = 0;
            maxAcceleration = 0;
            minLifetime = 2f;
            maxLifetime = 3f;
            minScale = .5f;
            maxScale = 1;
            minNumParticles = 3;
            // With a maximum of six per burst, Initialize sizes the pool at six times
            // howManyEffects, e.g. 60 particles for ten bursts.
            maxNumParticles = 6;
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;
            spriteBlendMode = SpriteBlendMode.AlphaBlend;
            DrawOrder = 100;
        }
    }
}
