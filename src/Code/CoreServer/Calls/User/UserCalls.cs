/*
 * User account request payloads: registration and login, nick and token updates, warehouse fill,
 * resource conversion, and social link checks and updates. The login calls share session and crcs.
 * Both crcs and id_user are read-only properties computed from injected models when they are
 * accessed.
 */
using System.Collections.Generic;
using zaltanix.corebase;
using zaltanix.corebase.user;
using Zenject;

namespace zaltanix.coreserver.calls.user
{
    public abstract class LoginCall<T> : WebCall<T> where T : LoginCall<T>
    {
        public string session;
        [Inject] private IGameStaticModel _gameData;

        /// <summary>
        /// Read from _gameData on each access, so the call must be created through the container,
        /// as CallFactory does, for _gameData to be set.
        /// </summary>
        public Dictionary<string, string> crcs { get { return _gameData.Crcs; } }
    }

    public class CallUserRegister : LoginCall<CallUserRegister>
    {
        public string device;

        public class Factory : Factory<CallUserRegister> { }
    }

    public class CallUserLogin : LoginCall<CallUserLogin>
    {
        /// <summary>
        /// Bound under the localplayer id, so the login reports the local player's id_user.
        /// </summary>
        [Inject(Id = "localplayer")] private UserModel _userModel;

        public string id_user { get { return _userModel.id_user; } }
    }

    public class CallUpdateNick : WebCall<CallUpdateNick>
    {
        public string nick;
    }

    public class CallUserUpdateToken : WebCall<CallUserUpdateToken>
    {
        public string language;
        public string token;
    }

    public class CallUserFillWarehouse : WebCall<CallUserFillWarehouse>
    {
        public string resource;
        public float percentage;
    }

    public class CallUserConvertResource : WebCall<CallUserConvertResource>
    {
        public string resource;
        public int amount;

        public class Factory : Factory<CallUserConvertResource> { }
    }

    public class CallCheckLink : WebCall<CallCheckLink>
    {
        public string id;
    }

    public class CallUpdateLink : WebCall<CallUpdateLink>
    {
        public string idUser;
        public string id;
        public string socialNetwork;
    }
}
