/*
 * Keeps every screen once in a fixed list, plus a stack of active ones whose last entry is on top.
 * Each frame every active screen updates, bottom first, along with its distance from the top.
 * Changes that a screen requests through AddScreens are held and applied only after that loop, so
 * the stack never changes while it is being walked. Draw also goes bottom first, so upper screens
 * paint over lower ones.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TelreTia
{
    class ScreenManager
    {
        /// <summary>
        /// The indexes AddScreens uses: 0 is the game screen and 1 is the menu.
        /// </summary>
        private List<Screen> screens;

        private List<Screen> activeScreens;

        private int screensToRemove = 0;
        private List<int> screensToAdd = new List<int>();

        public ScreenManager(ContentManager content, GraphicsDevice gd)
        {
            screens = new List<Screen>();
            activeScreens = new List<Screen>();

            screens.Add(new ScreenGame(content, gd));
            screens.Add(new ScreenMenu(content, gd));

            activeScreens.Add(screens[0]);
            activeScreens.Add(screens[1]);
        }
        /// <summary>
        /// A second call in the same frame replaces the first; removals are applied before
        /// additions.
        /// </summary>
        public void AddScreens(int screensToRemove, List<int> screensToAdd)
        {
            this.screensToRemove = screensToRemove;
            this.screensToAdd = screensToAdd;
        }
        public void UpdateActiveScreens()
        {
            if (screensToRemove != 0)
            {
                for (int i = 0; i < screensToRemove; i++)
                {
                    activeScreens.RemoveAt(activeScreens.Count - 1);
                }
                screensToRemove = 0;
            }
            if (screensToAdd.Count > 0)
            {
                for (int i = 0; i < screensToAdd.Count; i++)
                {
                    activeScreens.Add(screens[screensToAdd[i]]);
                }
                // This clears the list the caller handed in.
                screensToAdd.Clear();
            }
        }

        public void Update(float dt, KeyboardState oldKeys, KeyboardState newKeys)
        {
            for (int i = 0; i < activeScreens.Count; i++)
            {
                activeScreens[i].Update(dt, activeScreens.Count - 1 - i, oldKeys, newKeys, this);
            }
            UpdateActiveScreens();
        }

        public void Draw(SpriteBatch sb)
        {
            for (int i = 0; i < activeScreens.Count; i++)
            {
                activeScreens[i].Draw(sb);
            }
        }
    }
}
