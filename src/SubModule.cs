/*
 * Registers the custom volunteer production model with the game whenever a game starts.
 */
using TaleWorlds.MountAndBlade;
namespace BanditMercVolunteers
{
    public class SubModule : MBSubModuleBase
    {
        protected override void OnGameStart(TaleWorlds.Core.Game game, TaleWorlds.Core.IGameStarter gameStarter)
        {
            gameStarter.AddModel(new NewVolunteerProductionModel());
        }

    }
}
