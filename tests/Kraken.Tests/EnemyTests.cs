/*
 * Steps a started game frame by frame and inspects its enemies, projectiles and particle
 * components to check how enemies behave and which particle effects go with them. The first test
 * runs level 1 until every enemy has moved and torpedo, bomb and cannon shots are all in flight,
 * then presses C and waits for the crashing enemies to be removed. The second checks that bubbles
 * trail underwater and that C adds explosion and smoke systems, which Escape clears along with
 * every other drawable component. The third fills an explosion's pool past its size and checks
 * that spent particles can be used again.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Kraken.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Counts the entries of the system's particles array whose Active flag is set, which is
        /// how many particles of the pool are in use.
        /// </summary>
        private static int Active(ParticleSystem system)
        {
            return Play.Field<Particle[]>(system, "particles").Count(p => p.Active);
        }

        [Fact]
        public void EnemiesMoveFireTheirOwnShotsCrashOnCAndAreRemoved()
        {
            Game game = Play.Level1();
            Enemy[] enemies = Play.Enemies(game);
            Vector3[] start = enemies.Select(e => e.GetPosition()).ToArray();

            // The Torpedo, Bomb and Cannon checks below rely on these 260 frames covering a first
            // shot of each kind.
            Play.Steps(game, 260);

            Assert.All(Enumerable.Range(0, enemies.Length), i => Assert.NotEqual(start[i], enemies[i].GetPosition()));
            object[] shots = Play.Projectiles(game).Cast<object>().ToArray();
            Assert.Contains(shots, p => p is Torpedo);
            Assert.Contains(shots, p => p is Bomb);
            Assert.Contains(shots, p => p is Cannon);

            // One frame with C must put every enemy into Crashing at once, and the crashed enemies
            // must then leave the enemy list within the 600 frames given to Until.
            game.Step(Keys.C);
            Assert.All(enemies, e => Assert.Equal(EnemyState.Crashing, e.GetState()));
            Play.Until(game, 600, () => Play.Enemies(game).Length == 0);
        }

        [Fact]
        public void SubsTrailBubblesAndExplodeCrashingPlanesSmokeAndTheMenuClearsThem()
        {
            Game game = Play.Level1();
            // Ten frames let the two bubble systems emit before their pools are counted.
            Play.Steps(game, 10);
            BubbleParticleSystem[] bubbles = Play.Components<BubbleParticleSystem>(game);
            Assert.Equal(2, bubbles.Length);
            Assert.All(bubbles, b => Assert.True(Active(b) > 0));

            game.Step(Keys.C);
            // The explosion and smoke systems are counted on the frame after the one that pressed
            // C.
            game.Step();
            ExplosionParticleSystem[] explosions = Play.Components<ExplosionParticleSystem>(game);
            Assert.Equal(2, explosions.Length);
            // One burst puts between 20 and 25 particles in play, the same range the third test
            // expects from a single burst.
            Assert.All(explosions, e => Assert.InRange(Active(e), 20, 25));
            SmokePlumeParticleSystem[] smoke = Play.Components<SmokePlumeParticleSystem>(game);
            Assert.Equal(2, smoke.Length);
            Assert.All(smoke, s => Assert.True(Active(s) > 0));
            Play.Until(game, 60, () => !Play.Enemies(game).OfType<UnderWater>().Any());

            // Escape must leave no DrawableGameComponent in the game's components.
            game.Step(Keys.Escape);
            Assert.Empty(Play.Components<DrawableGameComponent>(game));
        }

        [Fact]
        public void ABurstTakesOnlyFreeParticlesAndSpentOnesReturnToThePool()
        {
            Game game = Play.Start();
            ExplosionParticleSystem explosion = new ExplosionParticleSystem(game, 1);
            game.Components.Add(explosion);

            explosion.AddParticles(new Vector2(100, 100));
            explosion.AddParticles(new Vector2(100, 100));
            // Two bursts of 20 to 25 each would need more than 25, yet only 25 become active, so
            // the second burst takes only the particles still free.
            Assert.Equal(25, Active(explosion));

            // After 62 frames every particle of those bursts must be spent, and a new burst must
            // find the freed ones.
            Play.Steps(game, 62);
            Assert.Equal(0, Active(explosion));
            explosion.AddParticles(new Vector2(100, 100));
            Assert.InRange(Active(explosion), 20, 25);
        }
    }
}
