/*
 * Exposes the user model injected under the id "localplayer".
 */
using Zenject;

namespace zaltanix.corebase.user
{
    public class UserView
    {
        [Inject(Id = "localplayer")] public UserModel Model { get; private set; }
    }
}
