// Stand-in for XNA's GamerServices (the sign-in service), which MonoGame does not have.
// It only declares the namespace, so the screens' using lines compile; nothing of it is used.
namespace Microsoft.Xna.Framework.GamerServices
{
}
