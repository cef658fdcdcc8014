using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace TelreTia.Tests
{
    /// <summary>
    /// One game for all tests: it needs a display (xvfb-run) and a sound device (ALSOFT_DRIVERS=null).
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly Game1 Game = new Game1();

        public GameFixture()
        {
            // Initialize and LoadContent run as at the start of Run, then one frame.
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// Collects the lines the screens write with Debug.WriteLine.
    /// </summary>
    class Lines : TraceListener
    {
        public readonly List<string> All = new List<string>();
        public override void Write(string message)
        {
        }
        public override void WriteLine(string message)
        {
            All.Add(message);
        }
    }

    [Collection("game")]
    public class GameTests : IDisposable
    {
        private readonly Game1 game;
        private readonly ScreenManager screens;
        private readonly Lines lines = new Lines();
        private KeyboardState oldKeys = new KeyboardState();

        public GameTests(GameFixture fixture)
        {
            game = fixture.Game;
            screens = new ScreenManager(game.Content, game.GraphicsDevice);
            Trace.Listeners.Add(lines);
        }

        public void Dispose()
        {
            Trace.Listeners.Remove(lines);
        }

        /// <summary>
        /// One frame at 1/30 s, fed as Game1.Update feeds the screens.
        /// </summary>
        private void Step(params Keys[] keys)
        {
            KeyboardState newKeys = new KeyboardState(keys);
            screens.Update(1 / 30f, oldKeys, newKeys);
            oldKeys = newKeys;
        }

        /// <summary>
        /// Steps without keys until a screen writes the line; returns the frames it took.
        /// </summary>
        private int StepUntil(string line)
        {
            for (int frames = 1; frames <= 200; frames++)
            {
                int seen = lines.All.Count;
                Step();
                if (lines.All.IndexOf(line, seen) >= 0)
                    return frames;
            }
            throw new Exception("never wrote: " + line);
        }

        private void StartDuel()
        {
            Step(Keys.S);
            Step(Keys.K);
            StepUntil("Changed state to 1");
        }

        /// <summary>
        /// Presses S and K on the given frames of the round (-1: never) and returns the winner.
        /// </summary>
        private int Round(int sFrame, int kFrame)
        {
            for (int frame = 0; frame < 100; frame++)
            {
                List<Keys> keys = new List<Keys>();
                if (frame == sFrame)
                    keys.Add(Keys.S);
                if (frame == kFrame)
                    keys.Add(Keys.K);
                int seen = lines.All.Count;
                Step(keys.ToArray());
                string winner = lines.All.Find(l => l.StartsWith("Winner is: ") && lines.All.IndexOf(l, seen) >= 0);
                if (winner != null)
                    return int.Parse(winner.Substring("Winner is: ".Length));
            }
            throw new Exception("no winner");
        }

        /// <summary>
        /// Draws the screens as Game1.Draw does and returns the lowest row of the menu's green bar
        /// in the middle column, or -1 where none shows.
        /// </summary>
        private int GreenBarBottom()
        {
            GraphicsDevice gd = game.GraphicsDevice;
            using (RenderTarget2D target = new RenderTarget2D(gd, 256, 240))
            using (SpriteBatch sb = new SpriteBatch(gd))
            {
                gd.SetRenderTarget(target);
                gd.Clear(Color.CornflowerBlue);
                sb.Begin();
                screens.Draw(sb);
                sb.End();
                gd.SetRenderTarget(null);
                Color[] pixels = new Color[256 * 240];
                target.GetData(pixels);
                for (int y = 239; y >= 0; y--)
                {
                    if (pixels[y * 256 + 128] == Color.Green)
                        return y;
                }
                return -1;
            }
        }

        [Fact]
        public void MenuHandsOverToTheDuelOnceBothPlayersPressed()
        {
            // K alone, held and pressed again, leaves the menu on top and the duel frozen.
            Step(Keys.K);
            Step(Keys.K);
            Step();
            Step(Keys.K);
            for (int i = 0; i < 30; i++)
                Step();
            Assert.DoesNotContain("StartGame", lines.All);
            Step(Keys.S);
            Assert.Contains("Both ready", lines.All);
            // The menu slides out over a quarter second, then the duel's one-second intro runs.
            Assert.InRange(StepUntil("StartGame"), 8, 9);
            Assert.InRange(StepUntil("Changed state to 1"), 30, 31);
        }
    }
}
