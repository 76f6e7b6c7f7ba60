/*
 * Drives a Map by key presses and frame steps through the game's states, reading its fields by
 * name with Play.Field and writing them with Play.Set. The tests cover the start from the menu
 * through Emerging to Playing with six enemies, steering each tentacle by its own keys and the
 * idle sway, trigger attacks that hit only an enemy in reach and score it once, the timed levels
 * with their key jumps and the Dying state, and leaving the map for a fresh menu. Setting a field
 * such as time or position lets a test reach a case in one step instead of waiting for it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Kraken.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Reads the map's state field, which the tests follow through Emerging, Playing and Dying.
        /// </summary>
        private static MapState State(Game game)
        {
            return Play.Field<MapState>(game.GetMap(), "state");
        }

        /// <summary>
        /// Takes the joint stored as top in the named tentacle field of the map; the tests treat
        /// its position as that tentacle's tip.
        /// </summary>
        private static Joint Tip(Game game, string tentacle)
        {
            return Play.Field<Joint>(Play.Field<Tentacle>(game.GetMap(), tentacle), "top");
        }

        [Fact]
        public void PlayRaisesTheKrakenWhichLaughsThenLevel1BringsSixEnemies()
        {
            Game game = Play.Start();
            // Enter on a freshly started game both starts play and switches the music, the cue
            // names being read from the console output captured while it runs.
            string cues = Play.Console(() => game.Step(Keys.Enter));
            Assert.Contains("Cue stopped: Title", cues);
            Assert.Contains("Cue: P_Intro", cues);
            Assert.Equal(MapState.Emerging, State(game));

            // The rise takes many frames; 1500 is the limit allowed for the map to reach Playing.
            Play.Until(game, 1500, () => State(game) == MapState.Playing);

            Head head = game.GetMap().getHead();
            // Once Playing, the head must rest at Y -75 and have laughed more than three times
            // during the rise.
            Assert.Equal(-75f, head.GetPosition().Y);
            Assert.True(Play.Field<int>(head, "laughCount") > 3);
            Enemy[] enemies = Play.Enemies(game);
            Assert.Equal(2, enemies.OfType<UnderWater>().Count());
            Assert.Equal(2, enemies.OfType<P_Plane>().Count());
            Assert.Equal(2, enemies.OfType<Boat>().Count());
        }

        [Fact]
        public void KeysSteerEachTentacleAndAnIdleTentacleSways()
        {
            Game game = Play.Level1();
            Joint left = Tip(game, "leftTentacle");
            Joint right = Tip(game, "rightTentacle");

            Vector3 leftStart = left.getPosition();
            Vector3 rightStart = right.getPosition();
            // A and Right are held in the same frames, so each tip must move more than 20 units
            // its own way, steered by separate keys.
            Play.Steps(game, 10, Keys.A, Keys.Right);
            Assert.True(left.getPosition().X < leftStart.X - 20);
            Assert.True(right.getPosition().X > rightStart.X + 20);

            // Measures again from where the tip now is, so only the W frames count.
            leftStart = left.getPosition();
            Play.Steps(game, 10, Keys.W);
            Assert.True(left.getPosition().Y > leftStart.Y + 20);

            // After 3 s without input the tentacle moves on its own.
            Play.Steps(game, 200);
            // The right tip, last steered at the start, has had the 200 idle frames above, so it
            // must now move within five frames with no key held.
            Vector3 before = right.getPosition();
            Play.Steps(game, 5);
            Assert.NotEqual(before, right.getPosition());
        }

        [Fact]
        public void TriggerSendsTheTipAtAnEnemyInReachWhichCrashesAndScoresOnce()
        {
            Game game = Play.Level1();
            Enemy enemy = Play.Enemies(game)[0];
            // Puts the enemy 60 units to the right of the left tip, level with it, so the trigger
            // has to carry the tip toward it over several frames.
            Play.Set(enemy, "position", Tip(game, "leftTentacle").getPosition() + new Vector3(60, 0, 0));

            // A frame's sweep of the tip reaches 32 units, short of the sphere's edge at 43.
            game.Step(Keys.Q);
            // After one frame the enemy must still be Moving, since that frame's sweep falls
            // short.
            Assert.Equal(EnemyState.Moving, enemy.GetState());
            Play.Steps(game, 10, Keys.Q);

            // Once hit, the enemy leaves Moving, and the score holds exactly one KILL_SCORE
            // although Q was held for ten more frames.
            Assert.NotEqual(EnemyState.Moving, enemy.GetState());
            Assert.Equal(Enemy.KILL_SCORE, Play.Field<int>(game.GetMap(), "score"));
        }

        [Fact]
        public void TriggerOutOfReachOrWithNoEnemyLeftDoesNothing()
        {
            Game game = Play.Level1();
            // With the enemies where they spawned, both triggers held for five frames reach none
            // of them, so all stay Moving.
            Play.Steps(game, 5, Keys.Q, Keys.E);
            Assert.All(Play.Enemies(game), e => Assert.Equal(EnemyState.Moving, e.GetState()));

            // Emptying the enemies list checks that the triggers still run with nothing to aim at
            // and score nothing.
            Play.Field<System.Collections.ArrayList>(game.GetMap(), "enemies").Clear();
            Play.Steps(game, 5, Keys.Q, Keys.E);
            Assert.Equal(0, Play.Field<int>(game.GetMap(), "score"));
        }

        [Fact]
        public void EachLevelLasts30SecondsAndBNMVJumpBetweenThem()
        {
            Game game = Play.Level1();
            Map map = game.GetMap();
            LevelState[] next = { LevelState.Level2, LevelState.Level3 };
            foreach (LevelState level in next)
            {
                // Setting time to 30984 must end the level on the next step; each new level must
                // bring six enemies.
                Play.Set(map, "time", 30984);
                game.Step();
                Assert.Equal(level, Play.Field<LevelState>(map, "level"));
                Assert.Equal(6, Play.Enemies(game).Length);
            }
            // After the loop the map is on level 3, whose planes include two that are not P_Plane.
            Assert.Equal(2, Play.Enemies(game).OfType<Plane>().Count(p => !(p is P_Plane)));
            // Past level 3 the timer leads to Dying rather than another level.
            Play.Set(map, "time", 30984);
            game.Step();
            Assert.Equal(MapState.Dying, State(game));
            // Dying comes once: the enemies are not spawned again on every frame.
            game.Step();
            int systems = Play.Components<BubbleParticleSystem>(game).Length;
            Play.Steps(game, 10);
            Assert.Equal(systems, Play.Components<BubbleParticleSystem>(game).Length);

            game = Play.Level1();
            map = game.GetMap();
            // N, M and B jump straight to levels 2, 3 and 1 in one frame each, and the map must
            // stay Playing across every jump.
            Tuple<Keys, LevelState>[] jumps = { Tuple.Create(Keys.N, LevelState.Level2), Tuple.Create(Keys.M, LevelState.Level3), Tuple.Create(Keys.B, LevelState.Level1) };
            foreach (Tuple<Keys, LevelState> jump in jumps)
            {
                game.Step(jump.Item1);
                Assert.Equal(jump.Item2, Play.Field<LevelState>(map, "level"));
                Assert.Equal(MapState.Playing, State(game));
            }
            // V kills the kraken, so the map and the head both go to Dying.
            game.Step(Keys.V);
            Assert.Equal(MapState.Dying, State(game));
            Assert.Equal(HeadState.Dying, Play.Field<HeadState>(map.getHead(), "state"));
            // A dead kraken stays dead once the level's time is up.
            Play.Set(map, "time", 30984);
            game.Step();
            Assert.Equal(MapState.Dying, State(game));
        }

        [Fact]
        public void EscapeOrPadStartLeavesTheMapForANewMenu()
        {
            Game game = Play.Level1();
            // Escape from the map returns to the menu, and Enter there starts play again.
            game.Step(Keys.Escape);
            Assert.Equal(GameState.Menu, Play.Field<GameState>(game, "state"));

            game.Step(Keys.Enter);
            Assert.Equal(GameState.Playing, Play.Field<GameState>(game, "state"));
            // B first jumps the new map to level 1; Home is then read as the pad's Start button
            // and leaves for the menu.
            game.Step(Keys.B);
            game.Step(Keys.Home);
            Assert.Equal(GameState.Menu, Play.Field<GameState>(game, "state"));
            // The new menu must come with no drawable components and its selection back on the
            // first item.
            Assert.Empty(Play.Components<DrawableGameComponent>(game));
            Assert.Equal(0, Play.Field<int>(Play.Field<Menu>(game, "menu"), "selectedItem"));
        }
    }
}
