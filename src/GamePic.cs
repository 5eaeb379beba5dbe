/*
 * Holds a 2D sprite's texture, screen position, velocity, rotation, centre and visibility as plain
 * fields that other code moves and draws.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Boxed_In
{
    class GamePic
    {
        public Texture2D sprite;
        public Vector2 position;
        public Vector2 velocity;
        public float rotation;
        public Vector2 center;
        public bool visible;
        /// <summary>
        /// Starts visible, unrotated and at rest at the origin; sprite and center are left unset.
        /// </summary>
        public GamePic()
        {
            visible = true;
            rotation = 0;
            position = Vector2.Zero;
            velocity = Vector2.Zero;
        }
    }
}
