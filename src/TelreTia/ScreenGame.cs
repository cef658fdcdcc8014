/*
 * Runs one round of a two-player reaction duel and draws it over a background. Update only
 * advances while this screen is on top of the ScreenManager stack. It steps through a short
 * countdown, then a phase where the S and K presses are latched and timed, then a two-second
 * animation, and then a results wait that pushes the menu back and resets the round. Update and
 * Draw share the state, timer and fate fields, and Update also raises a flag that makes the very
 * next Draw show a single white frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Diagnostics;

namespace TelreTia
{
    class ScreenGame : Screen
    {
        private Texture2D startText;
        private Texture2D player1;
        private Texture2D player2;
        private Texture2D wins;
        private Texture2D samurai;
        private Texture2D bg;
        private Texture2D bg2;
        private Texture2D dummy;
        private float startTimer = 1f;
        private float animTimer = 0f;
        private float waitTimer = 3f;
        /// <summary>
        /// Moves forward from 0 to 3 within a round, and only Reset puts it back to 0.
        /// </summary>
        private int state = 0; //0 = startIntro, 1 - playerInput, 2 - animation, 3- winnerIntro
        /// <summary>
        /// Seconds since each player's latched press: timer0 belongs to the S key and timer1 to K.
        /// </summary>
        private float timer0 = 0f;
        private float timer1 = 0f;
        /// <summary>
        /// Latched true on the first fresh press in state 1 and kept until Reset, so later presses
        /// by the same player change nothing.
        /// </summary>
        private bool but0 = false;
        private bool but1 = false;
        /// <summary>
        /// Pose chosen once the winner is known: 2 for the winner (both players on a draw), 1 for a
        /// player who pressed but lost, and 0 for one who never pressed.
        /// </summary>
        private int fate0 = 0;
        private int fate1 = 0;
        private float draw0 = 96f;
        private float draw1 = 96f;
        /// <summary>
        /// -1 while undecided, then 0 for the S player, 1 for the K player, or 2 for a draw.
        /// </summary>
        private int winner = -1;
        /// <summary>
        /// Set by Update when the winner is decided and cleared by the next Draw, giving one white
        /// frame.
        /// </summary>
        private bool flash = false;


        public ScreenGame(ContentManager content, GraphicsDevice gd)
        {
            dummy = new Texture2D(gd, 1, 1);
            dummy.SetData(new[] { Color.White });
            
            bg = content.Load<Texture2D>("textures/bg");
            bg2 = content.Load<Texture2D>("textures/bg2");
            samurai = content.Load<Texture2D>("textures/samurai");
            Reset();
        }

        public override void Reset()
        {
            startTimer = 1f;
            animTimer = 0f;
            waitTimer = 3f;
            state = 0; //0 = startIntro, 1 - playerInput, 2 - animation, 3- winnerIntro
            timer0 = 0f;
            timer1 = 0f;
            but0 = false;
            but1 = false;
            fate0 = 0;
            fate1 = 0;
            draw0 = 96f;
            draw1 = 96f;
            winner = -1;
        }

        public override void Update(float dt, int distFromTop, KeyboardState oldKeys, KeyboardState newKeys, ScreenManager manager)
        {
            int oldState = state;
            // Only the top screen reacts, so while the menu covers this screen the round holds in
            // state 0 with its countdown untouched.
            if (distFromTop == 0)
            {
                switch (state)
                {
                    case 0:
                        {
                            startTimer -= dt;
                            if (startTimer <= 0f)
                            {
                                startTimer = 1f;
                                state  = 1;
                            }
                            break;
                        }
                    case 1:
                        {
                            // A press counts only on the frame the key goes from up to down, so a
                            // key held down since the menu does not register.
                            if (!but0)
                                but0 = newKeys.IsKeyDown(Keys.S) && !oldKeys.IsKeyDown(Keys.S);
                            if (!but1)
                                but1 = newKeys.IsKeyDown(Keys.K) && !oldKeys.IsKeyDown(Keys.K);
                            if (but0)
                                timer0 += dt;
                            if (but1)
                                timer1 += dt;
                            // Both timers grow by the same dt from each player's own press, so
                            // whoever pressed first reaches one second first and wins. For
                            // example, with S pressed two frames before K, timer0 hits 1 while
                            // timer1 is two frames short, and the winner is 0. Presses on the same
                            // frame keep the timers equal, which gives a draw.
                            if (timer0 >= 1f )
                            {
                                if (!but1)
                                    winner = 0;
                                else if (timer0 == timer1)
                                    winner = 2;
                                else if (timer1 > timer0)
                                    winner = 1;
                                else
                                    winner = 0;
                            }
                            else if (timer1 >= 1f)
                            {
                                if (!but0)
                                    winner = 1;
                                else if (timer0 == timer1)
                                    winner = 2;
                                else if (timer0 > timer1)
                                    winner = 0;
                                else
                                    winner = 1;

                            }
                            // Deciding the winner ends the input phase at once, starts the flash
                            // and plays the strike sound, plus a hurt cry unless the round is a
                            // draw.
                            if (winner != -1)
                            {
                                state = 2;
                                flash = true;
                                AudioPlayer.PlaySound("sword");
                                if (winner != 2)
                                    AudioPlayer.PlaySound("urgh");
                                Debug.WriteLine("Winner is: " + winner);
                                if (winner == 0)
                                {
                                    fate0 = 2;
                                    fate1 = but1 ? 1 : 0;
                                }
                                else if (winner == 1)
                                {
                                    fate1 = 2;
                                    fate0 = but0 ? 1 : 0;

                                }
                                else
                                {
                                    fate0 = 2;
                                    fate1 = 2;
                                }
                            }
                               
                            break;
                        }
                    case 2:
                        {
                            // animTimer runs from 0 to 2 and drives both the slide and the frame
                            // index in Draw.
                            animTimer += dt;
                            if (animTimer > 2f)
                            {
                                state = 3;
                                // Clamping at 2 holds the last frame and the final positions
                                // steady through state 3.
                                animTimer = 2f;
                                if (winner != 2)
                                    AudioPlayer.PlaySound("fall");
                                if (winner == 0)
                                    AudioPlayer.PlaySound("player1Win");
                                else if (winner == 1)
                                    AudioPlayer.PlaySound("player2Win");
                                else
                                    AudioPlayer.PlaySound("draw");
                            }
                            break;
                        }
                    case 3:
                        {
                            // The result stays up for three seconds, or until either player makes
                            // a fresh press.
                            waitTimer -= dt;
                            if (waitTimer <= 0f || (newKeys.IsKeyDown(Keys.S) && !oldKeys.IsKeyDown(Keys.S) || newKeys.IsKeyDown(Keys.K) && !oldKeys.IsKeyDown(Keys.K)))
                            {
                                // Removes nothing and queues screen index 1, the menu, to go back
                                // on top after this frame's updates; Reset then readies the next
                                // round beneath it.
                                manager.AddScreens(0, new List<int> { 1 });
                                Reset();
                            }
                            break;
                        }
                }
            }
            if (state != oldState)
                Debug.WriteLine("Changed state to " + state);
        }

        public override void Draw(SpriteBatch sb)
        {
            // The flash frame replaces the whole scene, and the return skips the background and
            // fighters for that one frame.
            if (flash)
            {
                flash = false;
                sb.Draw(dummy, new Rectangle(0, 0, 256, 240),  Color.White );
                return;
            }
            sb.Draw(bg, Vector2.Zero, Color.White);
            sb.Draw(bg2, new Vector2(0f, 64f), Color.White);
            switch (state)
            {
                case 0:
                    {
                        sb.Draw(samurai, new Vector2(96f, 224f), new Rectangle(0,0,64,64), Color.Red, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.None, 0f);
                        sb.Draw(samurai, new Vector2(160f, 224f), new Rectangle(0, 0, 64, 64), Color.Blue, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.FlipHorizontally, 0f);
                        break;
                    }
                case 1:
                    {
                        sb.Draw(samurai, new Vector2(96f, 224f), new Rectangle(0, 0, 64, 64), Color.Red, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.None, 0f);
                        sb.Draw(samurai, new Vector2(160f, 224f), new Rectangle(0, 0, 64, 64), Color.Blue, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.FlipHorizontally, 0f);
                        break;
                    }
                case 2:
                case 3:
                    {
                        // j falls from 1 at animTimer 0 to 1/11 at animTimer 2, so the slide slows
                        // as it ends.
                        float j = 1f / (1 + animTimer * 5);
                        Debug.WriteLine(animTimer + " " + j);
                        // A fighter with fate above 0 slides: red from x 192 toward about 221,
                        // blue from x 64 toward about 35. One with fate 0 stays on its mark. A
                        // fate below 2 steps the source column by whole seconds, 0, 64 then 128,
                        // while the winner keeps column 0.
                        sb.Draw(samurai, new Vector2((fate0 > 0 ? 224f - j * 32 : 96f), 224f), new Rectangle((fate0 < 2 ? 64 * (int)animTimer : 0), 0, 64, 64), Color.Red, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.None, 0f);
                        sb.Draw(samurai, new Vector2((fate1 > 0 ? 32 + j * 32 : 160f), 224f), new Rectangle((fate1 < 2 ? 64 * (int)animTimer : 0), 0, 64, 64), Color.Blue, 0f, new Vector2(samurai.Width / 6f, samurai.Height), 1f, SpriteEffects.FlipHorizontally, 0f);
                        break;
                    }
            }
        }
    }
}
