/*
 * Fires each kind of projectile at the kraken's head on level 1 and checks the map's private
 * health after each flight. Enemies are cleared first, so only the added shots can touch the map.
 * Play.Until steps frames until the projectile list is empty and fails the test if a frame limit
 * passes first.
 */
using System.Collections;
using Microsoft.Xna.Framework;
using Xunit;

namespace Kraken.Tests
{
    public class ProjectileTests
    {
        /// <summary>
        /// Empties the map's enemy list and returns the map.
        /// </summary>
        private static Map Quiet(Game game)
        {
            Play.Field<ArrayList>(game.GetMap(), "enemies").Clear();
            return game.GetMap();
        }

        [Fact]
        public void EveryKindOfShotThatReachesTheHeadCostsHealthUntilTheMapIsDying()
        {
            Game game = Play.Level1();
            Map map = Quiet(game);
            Vector3 head = map.getHead().getPosition();
            Projectile[] shots = {
                new Torpedo(game, head + new Vector3(200, -150, 0), head, Age.Prehistoric),
                new Bomb(game, head + new Vector3(-80, 175, 0), head, new Vector3(1, 0, 0), Age.Current),
                new Cannon(game, head + new Vector3(200, -50, 0), head, new Vector3(-1, 0, 0), Age.Future),
            };
            // Each hit must lower the map's health by Projectile.DAMAGE.
            int health = 100;
            foreach (Projectile shot in shots)
            {
                map.addProjectile(shot);
                // The shot leaves the list once it has reached the head.
                Play.Until(game, 400, () => Play.Projectiles(game).Count == 0);
                health -= Projectile.DAMAGE;
                Assert.Equal(health, Play.Field<int>(map, "health"));
            }

            // With health equal to one shot's damage, the next hit brings it to zero and the map
            // and head turn to Dying.
            Play.Set(map, "health", Projectile.DAMAGE);
            map.addProjectile(new Torpedo(game, head + new Vector3(100, 0, 0), head, Age.Current));
            Play.Until(game, 100, () => Play.Field<MapState>(map, "state") == MapState.Dying);
            Assert.Equal(HeadState.Dying, Play.Field<HeadState>(map.getHead(), "state"));
            // One more frame must run in the Dying state without throwing.
            game.Step();
        }

        [Fact]
        public void AShotCostsHealthOnceAndAMissLeavesThePlayAreaFreely()
        {
            Game game = Play.Level1();
            Map map = Quiet(game);
            Vector3 head = map.getHead().getPosition();
            // Both torpedoes, 60 units either side of the head, hit it.
            map.addProjectile(new Torpedo(game, head + new Vector3(60, 0, 0), head, Age.Current));
            map.addProjectile(new Torpedo(game, head + new Vector3(-60, 0, 0), head, Age.Current));
            // The bomb starts 300 units right of the head and moves right, away from it.
            map.addProjectile(new Bomb(game, head + new Vector3(300, 0, 0), head, new Vector3(1, 0, 0), Age.Current));

            Play.Until(game, 600, () => Play.Projectiles(game).Count == 0);

            // Only the two torpedoes count, each once; the bomb leaves health as it was.
            Assert.Equal(100 - 2 * Projectile.DAMAGE, Play.Field<int>(map, "health"));
        }
    }
}
