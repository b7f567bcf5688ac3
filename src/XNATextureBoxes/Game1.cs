using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using XNAGeometryObject;

namespace XNATextureBoxes
{
    /// <summary>
    /// Draws one cube mesh twice per frame, 2 units left and right of the origin, each with its own
    /// texture through one shared BasicEffect.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Box[] box;
        Texture2D texture1, texture2;

        BasicEffect effect;
        Matrix projection, view, world;
        GamePadState currentGamePadState;
        GamePadState prevGamePadState;
        KeyboardState currentKeyboardState;
        KeyboardState prevKeyboardState;

        bool animationMode = false;
        float angle = 0.0f;
        float zoom = 1.0f;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Create our box objects
            box = new Box[2];
            box[0] = new Box(2.0f);
            box[1] = new Box(2.0f);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>

        protected override void Initialize()
        {
            // Transforms are built first because InitializeEffect copies world, view and
            // projection into the effect.
            InitializeTransform();
            InitializeEffect();

            base.Initialize();
        }

        private void InitializeTransform()
        {
            world = Matrix.Identity;
            view = Matrix.CreateLookAt(new Vector3(0, 0, 7), Vector3.Zero, Vector3.Up);
            // Read once, e.g. 800 / 480 ≈ 1.67, and not recomputed if the viewport changes.
            float aspectRatio = (float)GraphicsDevice.Viewport.Width / (float)GraphicsDevice.Viewport.Height;
            float fieldOfView = MathHelper.PiOver4;
            float nearClipPlane = 1.0f;
            float farClipPlane = 1000;

            projection = Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, nearClipPlane, farClipPlane);
        }

        private void InitializeEffect()
        {
            effect = new BasicEffect(this.GraphicsDevice);

            effect.Alpha = 1.0f;

            //------- Lighting -------

            effect.PreferPerPixelLighting = true;
            effect.DiffuseColor = new Vector3(1, 1, 1);

            //Gold Specular Highlight
            effect.SpecularColor = new Vector3(1.0f, 1, 0.0f);
            effect.SpecularPower = 12;

            effect.AmbientLightColor = new Vector3(0.75f, 0.75f, 0.75f);

            effect.DirectionalLight0.Enabled = true;
            effect.DirectionalLight0.DiffuseColor = Vector3.One;

            // Direction is where the light travels, so this light reaches faces whose normals
            // point toward -x or -y. Normalizing turns (1, 1, 0) into about (0.707, 0.707, 0).
            effect.DirectionalLight0.Direction = Vector3.Normalize(new Vector3(1, 1, 0));
            effect.DirectionalLight0.SpecularColor = Vector3.One;

            //Fill light
            effect.DirectionalLight1.Enabled = true;
            effect.DirectionalLight1.DiffuseColor = new Vector3(1, 1, 1);
            // Opposite to the first light, so faces turned toward +x, +y or -z are lit too.
            effect.DirectionalLight1.Direction = Vector3.Normalize(new Vector3(-1, -1, 1));
            effect.DirectionalLight1.SpecularColor = new Vector3(0.5f, 0.5f, 0.5f);

            effect.LightingEnabled = true;

            // Load textures
            texture1 = Content.Load<Texture2D>("crate");
            texture2 = Content.Load<Texture2D>("brick0");

            // Set up transformations
            effect.World = world;
            effect.View = view;
            effect.Projection = projection;
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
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
            // Allows the game to exit
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            HandleInput();

            base.Update(gameTime);
        }

        protected void HandleInput()
        {
            // Check gamepad
            CheckGamePadInput();

            // Check keyboard
            CheckKeyboardInput();
        }

        private void CheckGamePadInput()
        {
            prevGamePadState = currentGamePadState;
            currentGamePadState = GamePad.GetState(PlayerIndex.One);
        }

        private void CheckKeyboardInput()
        {
            // The previous state is saved before the new one is read, so a key counts only on the
            // frame it goes down. Holding X turns the boxes once, not every frame.
            prevKeyboardState = currentKeyboardState;
            currentKeyboardState = Keyboard.GetState(PlayerIndex.One);

            // Esc key
            if (currentKeyboardState.IsKeyDown(Keys.Escape))
            {
                Exit();
            }
            // X key - rotation
            else if (currentKeyboardState.IsKeyDown(Keys.X) && !prevKeyboardState.IsKeyDown(Keys.X))
            {
                // The angle is in degrees with no wrap, and Draw converts it to radians.
                angle += 5.0f;
            }
            // Y key - position in z-axis
            else if (currentKeyboardState.IsKeyDown(Keys.Y) && !prevKeyboardState.IsKeyDown(Keys.Y))
            {
                // The camera sits at +7, so each press moves both boxes 0.5 units further away.
                zoom -= 0.5f;
            }
            // Space - animation mode
            else if (currentKeyboardState.IsKeyDown(Keys.Space) && !prevKeyboardState.IsKeyDown(Keys.Space))
            {
                animationMode = !animationMode;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            // The spin advances on each Draw call, so its speed follows the frame rate: at 60
            // draws a second it is 48 degrees a second.
            if (animationMode)
                angle += 0.8f;

            // The world matrix spins the box about its own centre, then applies the z offset, then
            // the ±2 x offset. Translating before rotating would swing the box around the origin
            // instead.
            foreach (EffectPass param in effect.CurrentTechnique.Passes)
            {
                // Set transformation
                world = Matrix.CreateRotationY(MathHelper.ToRadians(angle)) * Matrix.CreateTranslation(0, 0, zoom) * Matrix.CreateTranslation(-2, 0, 0);

                // Pass transformation to the effect
                effect.World = world;

                // Pass texture to the effect
                effect.Texture = texture1;
                effect.TextureEnabled = true;

                // World and Texture are set before Apply so the pass uses them. A change made after
                // Apply needs another Apply.
                param.Apply();

                // Draw vertices
                GraphicsDevice.DrawUserPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList,
                    box[0].Vertices, 0,
                    box[0].Vertices.Length / 3);

                // Set transformation
                world = Matrix.CreateRotationY(MathHelper.ToRadians(angle)) * Matrix.CreateTranslation(0, 0, zoom) * Matrix.CreateTranslation(2, 0, 0);

                // Pass transformation to the effect
                effect.World = world;

                // Pass texture to the effect
                effect.Texture = texture2;
                effect.TextureEnabled = true;

                param.Apply();

                // Draw vertices
                GraphicsDevice.DrawUserPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList,
                    box[1].Vertices, 0,
                    box[1].Vertices.Length / 3);
            }
            
            base.Draw(gameTime);
        }
    }
}
