// Stand-in for Microsoft.Xna.Framework.GamerServices, XNA's Xbox Live gamer and
// sign-in services, which MonoGame does not ship. The demo names the namespace in
// its using lines and uses nothing from it, so it is declared here and left empty.
namespace Microsoft.Xna.Framework.GamerServices
{
}
