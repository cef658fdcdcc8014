using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GameStateManagement;

namespace TelreTia
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        //Misc
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        ScreenManager screens;

        KeyboardState oldState;
        KeyboardState newState = new KeyboardState();

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // 256x240 back buffer; the screens draw at fixed pixel positions for this size.
            graphics.PreferredBackBufferHeight = 240;
            graphics.PreferredBackBufferWidth = 256;
            graphics.ApplyChanges();

            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            IsMouseVisible = true;
            // Fixed 30 updates per second, so dt is normally about 0.033 and frame-based effects
            // such as the one-frame flash last a thirtieth of a second.
            TargetElapsedTime = TimeSpan.FromSeconds(1 / 30.0);
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            screens = new ScreenManager(Content, GraphicsDevice);
            AudioPlayer.LoadStuff(Content, true);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                Exit();

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Old and new states are kept so screens can detect a key going down this frame rather
            // than being held.
            oldState = newState;
            newState = Keyboard.GetState();
            // Space toggles fullscreen on a fresh press only; holding it does not flicker the
            // mode.
            if (!oldState.IsKeyDown(Keys.Space) && newState.IsKeyDown(Keys.Space))
            {
                graphics.IsFullScreen = !graphics.IsFullScreen;
                graphics.ApplyChanges();
            }

            // Screens receive the same two states, so a press is seen once per frame by every
            // screen.
            screens.Update(dt, oldState, newState);
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Screens are drawn in stack order inside one batch, so later screens paint over
            // earlier ones.
            GraphicsDevice.Clear(Color.CornflowerBlue);

            spriteBatch.Begin();

            screens.Draw(spriteBatch);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
