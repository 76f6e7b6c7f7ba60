/*
 * Tests the main menu by starting a game through Play, holding keys for whole frames and reading
 * the game's private fields by reflection. Each test starts its own game and checks the
 * highlighted item, the game state or the exiting flag after each step. Console output is captured
 * around a call to see which sound cues were started or stopped.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Kraken.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Reads the highlighted item's index from the game's private menu object.
        /// </summary>
        private static int Selected(Game game)
        {
            return Play.Field<int>(Play.Field<Menu>(game, "menu"), "selectedItem");
        }

        private static GameState State(Game game)
        {
            return Play.Field<GameState>(game, "state");
        }

        [Fact]
        public void StartOpensTheKrakenWindowOnTheMenuWithTheTitleCue()
        {
            Game game = null;
            // The game is created inside the capture so that the title cue printed by its first
            // frame lands in cues.
            string cues = Play.Console(() => game = Play.Start());

            Assert.Equal("Kraken", game.Window.Title);
            Assert.Equal(GameState.Menu, State(game));
            Assert.Contains("Cue: Title", cues);
            // The scene keeps the window's 4:3 shape: 100 units across show 3/4 as far as 100 up.
            Vector3 seen = Vector3.Transform(new Vector3(100, 100, 0), game.getViewMatrix() * game.getProjectionMatrix());
            Assert.Equal(0.75f, seen.X / seen.Y, 3);
        }

        [Fact]
        public void HighlightMovesOneStepPer300MsAndStopsAtTheEnds()
        {
            Game game = Play.Start();

            // 19 frames are 304 ms: the second step comes only on the 20th.
            Play.Steps(game, 19, Keys.Down);
            Assert.Equal(1, Selected(game));
            // S moves down like Down does; 100 frames hold far more steps than there are items, so
            // the highlight rests on the last index, 3.
            Play.Steps(game, 100, Keys.S);
            Assert.Equal(3, Selected(game));
            Play.Steps(game, 100, Keys.Up);
            Assert.Equal(0, Selected(game));
            // W moves up like Up; already at index 0, the highlight stays there.
            Play.Steps(game, 40, Keys.W);
            Assert.Equal(0, Selected(game));
        }

        [Fact]
        public void CreditsAndControlsShowTheirPictureUntilEscapeOrPadB()
        {
            Game game = Play.Start();
            // One frame of Down already moves the highlight from 0 to item 1, so the first step
            // needs no wait; Enter there opens the credits.
            game.Step(Keys.Down);
            game.Step(Keys.Enter);
            Assert.Equal(GameState.Credits, State(game));
            // Enter again leaves the credits open.
            game.Step(Keys.Enter);
            Assert.Equal(GameState.Credits, State(game));
            game.Step(Keys.Escape);
            Assert.Equal(GameState.Menu, State(game));

            // From item 1, 20 frames of Down are one more step, to item 2, which opens the
            // controls.
            Play.Steps(game, 20, Keys.Down);
            Assert.Equal(2, Selected(game));
            game.Step(Keys.Enter);
            Assert.Equal(GameState.Controls, State(game));
            string cues = Play.Console(() => game.Step(Keys.Back));
            Assert.Equal(GameState.Menu, State(game));
            // The new menu's title cue takes the place of the one that was playing.
            Assert.Contains("Cue stopped: Title", cues);
        }

        [Fact]
        public void ExitOnTheMenuOrEscapeEndsTheProgram()
        {
            Game game = Play.Start();
            game.Step(Keys.Escape);
            Assert.True(Play.Field<bool>(game, "exiting"));

            game = Play.Start();
            // Sixty frames of Down reach the last item without ending the program; only Enter on
            // it sets exiting.
            Play.Steps(game, 60, Keys.Down);
            Assert.False(Play.Field<bool>(game, "exiting"));
            game.Step(Keys.Enter);
            Assert.True(Play.Field<bool>(game, "exiting"));
        }
    }
}
