/*
 * Base class for the screens ScreenManager holds: every member is an empty virtual, so a subclass
 * overrides only the stages it needs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace TelreTia
{
    class Screen
    {
        public Screen()
        {
        }
        public Screen(ContentManager content, GraphicsDevice gd)
        {

        }
        public virtual void Reset()
        {

        }

        /// <summary>
        /// distFromTop is 0 for the screen at the end of the active list, the one on top.
        /// </summary>
        public virtual void Update(float dt, int distFromTop, KeyboardState oldKeys, KeyboardState newKeys, ScreenManager manager)
        {

        }

        public virtual void Draw(SpriteBatch sb)
        {

        }
    }
}
