/*
 * Starts a gacha spin by checking the spin id against the static game model, then sending a server
 * call and handing back its prizes or its error code.
 */
using System;
using System.Collections.Generic;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using Zaltanix.Game;
using Zenject;

namespace zaltanix.gacha
{
    public class GachaSpinSystem
    {
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private CallFactory _callFactory;

        public void LaunchSpin(string spinId, Action<List<GachaPrizesModel>> onPrizes, Action<int> onError)
        {
            if (!_gameStaticModel.gachaSpins.ContainsKey(spinId))
            {
                // An unknown id fails at once with NotFound and makes no server call.
                onError(ErrorCodes.NotFound);
                return;
            }
            _callFactory.Send<CallSpinLaunch>(call => call.spin = spinId, spin => onPrizes(spin.prizes), spin => onError(spin.errorCode));
        }
    }
}
