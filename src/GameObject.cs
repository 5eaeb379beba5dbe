using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Boxed_In
{
    /// <summary>
    /// Plain holder for one 3D object: model plus position, velocity, rotation and scale. A new
    /// one starts hidden, unrotated and at rest at the origin, at full scale.
    /// </summary>
    class GameObject
    {
        public Model model;
        public Vector3 position;
        public Vector3 velocity;
        public Vector3 rotation;
        public Vector3 scale;
        public bool visible;
        public GameObject()
        {
            visible = false;
            position = Vector3.Zero;
            velocity = Vector3.Zero;
            rotation = Vector3.Zero;
            scale = Vector3.One;
        }
    }
}
