/*
 * Registers the scene's Zenject bindings. The game controller and the input module are found in
 * the loaded scene when they are resolved. The farm, map, character, drone, save, restart, audio
 * and badge systems each get one shared instance per container. The push notification generator is
 * bound only when the scene has a game controller at install time.
 */
using UnityEngine;
using Zaltanix.Core.Game.Audio;
using zaltanix.input;
using zaltanix.localpushnotification;
using Zenject;

namespace zaltanix.idlecats
{
    public class DIGameInstaller : MonoInstaller<DIGameInstaller>
    {
        public override void InstallBindings()
        {
            // FromMethod with no scope runs the scene search on each resolve; with no game
            // controller in the scene, the value resolved is null.
            Container.Bind<GameController>().FromMethod(c => FindObjectOfType<GameController>());
            Container.Bind<FilteredInputModule>().FromMethod(c => FindObjectOfType<FilteredInputModule>());
            Container.Bind<FarmSystem>().AsSingle();
            Container.Bind<MapSystem>().AsSingle();
            Container.Bind<CharacterSystem>().AsSingle();
            Container.Bind<DroneSystem>().AsSingle();
            Container.Bind<SaveSystem>().AsSingle();
            Container.Bind<RestartManager>().AsSingle();
            Container.Bind<AudioSystem>().AsSingle();
            Container.Bind<BadgesDispatcher>().AsSingle();
            // Checked once, at install, so a scene without a game controller installs no
            // notification generator binding.
            if (FindObjectOfType<GameController>() != null)
            {
                Container.Bind<LocalPushNotificationGenerator>().To<IdleCatsLocalNotificationGenerator>().AsSingle();
            }
        }
    }
}
