// Stand-in for the Doozy UI package: three settings files of the game (LevelingGameSettings,
// MatchmakingGameSettings, PlayerILvlSettings) import these namespaces and use nothing from them,
// so they are declared empty.
namespace Doozy.Engine.UI
{
}

namespace Doozy.Engine.UI.Settings
{
}
