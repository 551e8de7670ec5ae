// Stand-in for CommunityToolkit.Maui.Core.Handlers: the app imports this namespace and calls nothing in it.
namespace CommunityToolkit.Maui.Core.Handlers;

static class Namespace
{
}
