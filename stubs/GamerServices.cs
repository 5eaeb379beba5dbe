// Stand-in for XNA's Xbox LIVE sign-in services (Microsoft.Xna.Framework.GamerServices), which
// MonoGame does not ship. The game only imports the namespace; nothing in it is called.
namespace Microsoft.Xna.Framework.GamerServices
{
}
