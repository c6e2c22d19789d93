// Stand-in for the GameSparks backend SDK: the namespaces the game imports.
namespace GameSparks.Api.Responses
{
}

namespace GameSparks.Core
{
}
