/*
 * Shows the ready screen: each player marks ready with a fresh S or K press, and once both are
 * ready the bar, the key images and the credits slide off over a quarter second. At the end of
 * that slide it asks ScreenManager to pop it, which uncovers the game screen, and plays the intro
 * sound. It is left in its reverse-transition state, so when the game pushes it back it slides in
 * again before taking new presses.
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
    class ScreenMenu : Screen
    {
        private Texture2D dummy;
        private Texture2D pressButtonText;
        private Texture2D sKey;
        private Texture2D kKey;
        private Texture2D credits;

        /// <summary>
        /// 0 is waiting for both players, 1 is sliding out and 2 is sliding back in; the state
        /// changes only while this screen is on top.
        /// </summary>
        private int state = 0;
        private float transitionTimer = 0f;
        /// <summary>
        /// Slide length in seconds; Draw divides transitionTimer by it to get a progress value from
        /// 0 to 1.
        /// </summary>
        private float transitionTime = 0.25f;
        private bool but0 = false;
        private bool but1 = false;

        public ScreenMenu(ContentManager content, GraphicsDevice gd)
        {
            dummy = new Texture2D(gd, 1, 1);
            dummy.SetData(new[] { Color.White });

            sKey = content.Load<Texture2D>("textures/sKey");
            kKey = content.Load<Texture2D>("textures/kKey");
            credits = content.Load<Texture2D>("textures/credits");
        }

        public override void Update(float dt, int distFromTop, KeyboardState oldKeys, KeyboardState newKeys, ScreenManager manager)
        {
            if (distFromTop == 0)
            {
                switch (state)
                {
                    case 0://The button text
                        {
                            // Ready flags latch and stay set even if the key is pressed again.
                            if (newKeys.IsKeyDown(Keys.S) && !oldKeys.IsKeyDown(Keys.S))
                            {
                                but0 = true;
                                Debug.WriteLine("p1 ready");
                            }
                            if (newKeys.IsKeyDown(Keys.K) && !oldKeys.IsKeyDown(Keys.K))
                            {
                                but1 = true;
                                Debug.WriteLine("p2 ready");
                            }
                            if (but0 && but1)
                            {
                                Debug.WriteLine("Both ready");
                                state = 1;
                            }
                            break;
                        }
                    case 1://The transition
                        {
                            transitionTimer += dt;
                            if (transitionTimer > transitionTime)
                            {
                                // Clamping keeps progress at exactly 1, so the elements sit fully
                                // moved out while hidden and the reverse slide starts from there.
                                transitionTimer = transitionTime;
                                state = 2;
                                // Pops one screen, this menu, after all screens finish updating
                                // this frame.
                                manager.AddScreens(1, new List<int>());
                                // Clearing the flags here means both keys show grey when the menu
                                // returns.
                                but0 = false;
                                but1 = false;
                                Debug.WriteLine("StartGame");
                                AudioPlayer.PlaySound("intro");
                            }
                            break;
                        }
                    case 2://Reverse transition
                        {
                            transitionTimer -= dt;
                            if (transitionTimer <= 0f)
                            {
                                transitionTimer = 0f;
                                state = 0;
                            }
                            break;
                        }
                }
            }
        }

        public override void Draw(SpriteBatch sb)
        {
            //Green bar
            sb.Draw(dummy, new Rectangle(64, 30 - (int)(100 * (transitionTimer / transitionTime)), 128, 64), Color.Green);
            //The buttons
            sb.Draw(sKey, new Vector2(64 - 100 * (transitionTimer / transitionTime), 128), but0 ? Color.White : Color.Gray);
            sb.Draw(kKey, new Vector2(176 + 100 * (transitionTimer / transitionTime), 128), but1 ? Color.White : Color.Gray);
            //credits
            sb.Draw(credits, new Vector2(128, 176 + 100 * (transitionTimer / transitionTime)), null, Color.White, 0f, .5f * new Vector2(credits.Width, 0), 1f, SpriteEffects.None, 0);
        }
    }
}
