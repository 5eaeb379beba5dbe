using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Boxed_In
{
    /// <summary>
    /// The arena: four heroes, one of each class, against a normal dragon and a boss. Each frame
    /// runs the dragons against the players and draws everything top-down, one GamePic a marker.
    /// </summary>
    class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        GamePic pic = new GamePic();
        public Player[] player = new Player[4];
        public Dragon[] dragon = new Dragon[2];
        public int mode = 0;
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
        }
        /// <summary>
        /// Creates the players around the arena's centre and spawns the dragons. The game's sounds
        /// are missing, so every one of them is the same moment of silence.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            pic.sprite = new Texture2D(GraphicsDevice, 1, 1);
            pic.sprite.SetData(new[] { Color.White });
            pic.center = new Vector2(.5f, .5f);
            SoundEffect blank = new SoundEffect(new byte[2], 22050, AudioChannels.Mono);
            string[] types = { "Wizard", "Warrior", "Archer", "Necromancer" };
            for (int i = 0; i < player.Length; i++)
            {
                player[i] = new Player(types[i], new Vector3(i % 2 * 60 - 30, 0, i / 2 * 60 - 30));
                player[i].ouch = blank;
                player[i].soul = blank;
            }
            for (int i = 0; i < dragon.Length; i++)
            {
                dragon[i] = new Dragon(5);
                dragon[i].bossy = i == 1;
                dragon[i].slain = blank;
                dragon[i].profit = blank;
                dragon[i].spawn(Vector3.Zero);
            }
        }
        protected override void Update(GameTime gameTime)
        {
            KeyboardState keys = Keyboard.GetState();
            if (keys.IsKeyDown(Keys.Escape))
            {
                Exit();
            }
            if (keys.IsKeyDown(Keys.Left)) player[0].position.X -= 2;
            if (keys.IsKeyDown(Keys.Right)) player[0].position.X += 2;
            if (keys.IsKeyDown(Keys.Up)) player[0].position.Z -= 2;
            if (keys.IsKeyDown(Keys.Down)) player[0].position.Z += 2;
            // updateEnemy divides by the number of living players, so the dragons stop with them.
            if (Array.Exists(player, p => p.exist && p.alive))
            {
                for (int i = 0; i < dragon.Length; i++)
                {
                    dragon[i].updateEnemy(player, mode);
                    dragon[i].checkDiamond(player, mode);
                }
            }
            base.Update(gameTime);
        }
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.DarkOliveGreen);
            spriteBatch.Begin();
            Color[] colors = { Color.Blue, Color.Silver, Color.LimeGreen, Color.Purple };
            for (int i = 0; i < dragon.Length; i++)
            {
                for (int f = 0; f < dragon[i].flame.Length; f++)
                {
                    if (dragon[i].flame[f].visible)
                    {
                        draw(dragon[i].flame[f], Color.Orange, 8);
                    }
                }
                if (dragon[i].visible)
                {
                    draw(dragon[i], dragon[i].bossy ? Color.DarkRed : Color.Red, dragon[i].killzone * 4);
                }
                if (dragon[i].diamond.visible)
                {
                    draw(dragon[i].diamond, Color.Cyan, 8);
                }
            }
            for (int i = 0; i < player.Length; i++)
            {
                draw(player[i], player[i].alive ? colors[i] : Color.Gray, 12);
                for (int j = 0; j < player[i].heart.Length; j++)
                {
                    if (player[i].heart[j].visible)
                    {
                        draw(new Vector2(20 + 150 * i + 14 * j, 14), 0, colors[i], 10);
                    }
                }
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
        /// <summary>
        /// Draws one object as a square of the given size at its X/Z around the screen's centre.
        /// </summary>
        void draw(GameObject thing, Color color, float size)
        {
            draw(new Vector2(thing.position.X, thing.position.Z) + GraphicsDevice.Viewport.Bounds.Center.ToVector2(),
                -thing.rotation.Y, color, size);
        }
        void draw(Vector2 position, float rotation, Color color, float size)
        {
            pic.position = position;
            pic.rotation = rotation;
            spriteBatch.Draw(pic.sprite, pic.position, null, color, pic.rotation, pic.center, size, SpriteEffects.None, 0);
        }
    }
}
