using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The keyboard is one for the whole process, as in XNA, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Kraken.Tests
{
    /// <summary>
    /// Drives the game as Program does, a frame at a time, and reads its private state.
    /// </summary>
    static class Play
    {
        public static Game Start()
        {
            Game game = new Game();
            game.Step();
            return game;
        }

        /// <summary>
        /// Play chosen on the menu, then B: level 1 with the kraken already risen.
        /// </summary>
        public static Game Level1()
        {
            Game game = Start();
            game.Step(Keys.Enter);
            game.Step(Keys.B);
            return game;
        }

        public static void Steps(Game game, int frames, params Keys[] held)
        {
            for (int i = 0; i < frames; i++)
            {
                game.Step(held);
            }
        }

        /// <summary>
        /// Steps until the condition holds, failing after the given number of frames.
        /// </summary>
        public static void Until(Game game, int frames, Func<bool> condition)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < frames, "not reached in " + frames + " frames");
                game.Step();
            }
        }

        public static string Console(Action action)
        {
            StringWriter output = new StringWriter();
            TextWriter saved = System.Console.Out;
            System.Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(saved);
            }
            return output.ToString();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)FieldInfo(owner, name).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            FieldInfo(owner, name).SetValue(owner, value);
        }

        public static Enemy[] Enemies(Game game)
        {
            return Field<ArrayList>(game.GetMap(), "enemies").Cast<Enemy>().ToArray();
        }

        public static ArrayList Projectiles(Game game)
        {
            return Field<ArrayList>(game.GetMap(), "projectiles");
        }

        public static T[] Components<T>(Game game)
        {
            return Field<IList>(game.Components, "items").OfType<T>().ToArray();
        }

        private static FieldInfo FieldInfo(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return field;
                }
            }
            throw new ArgumentException(name);
        }
    }
}
