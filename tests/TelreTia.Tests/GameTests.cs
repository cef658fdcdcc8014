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
                for (int i = seen; i < lines.All.Count; i++)
                {
                    if (lines.All[i].StartsWith("Winner is: "))
                        return int.Parse(lines.All[i].Substring("Winner is: ".Length));
                }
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

        [Theory]
        [InlineData(0, 11, 0)]
        [InlineData(11, 0, 1)]
        [InlineData(5, 5, 2)]
        [InlineData(-1, 3, 1)]
        public void EarlierStrikeWinsTheRound(int sFrame, int kFrame, int winner)
        {
            StartDuel();
            Assert.Equal(winner, Round(sFrame, kFrame));
        }

        [Fact]
        public void ResultEndsAfterThreeSecondsOrOnAPressThenTheMenuReturns()
        {
            StartDuel();
            Round(0, 11);
            StepUntil("Changed state to 3");
            Assert.InRange(StepUntil("Changed state to 0"), 89, 91);
            // The menu is on top again: the next duel waits for both players, then starts at its intro.
            for (int i = 0; i < 10; i++)
                Step();
            StartDuel();
            Round(11, 0);
            StepUntil("Changed state to 3");
            Step(Keys.K);
            Assert.Equal("Changed state to 0", lines.All[lines.All.Count - 1]);
        }

        [Fact]
        public void ReturningMenuSlidesBackIn()
        {
            StartDuel();
            Round(0, 11);
            StepUntil("Changed state to 3");
            Step(Keys.S);
            List<int> bottoms = new List<int>();
            for (int i = 0; i < 10; i++)
            {
                Step();
                bottoms.Add(GreenBarBottom());
            }
            for (int i = 1; i < bottoms.Count; i++)
                Assert.True(bottoms[i] >= bottoms[i - 1], "bar moved away: " + string.Join(", ", bottoms));
            Assert.True(bottoms[0] < 93, "bar started in place: " + string.Join(", ", bottoms));
            Assert.Equal(93, bottoms[bottoms.Count - 1]);
        }

        [Fact]
        public void SoundPlaysLoadedNamesOnlyAndNothingWhenOff()
        {
            // Game1.LoadContent loaded the sounds with sound on when the game started.
            foreach (string name in new[] { "intro", "fall", "urgh", "sword", "player1Win", "player2Win", "draw" })
                AudioPlayer.PlaySound(name);
            Assert.Throws<KeyNotFoundException>(() => AudioPlayer.PlaySound("music"));
            AudioPlayer.SoundOn = false;
            try
            {
                AudioPlayer.PlaySound("music");
            }
            finally
            {
                AudioPlayer.SoundOn = true;
            }
        }
    }
}
