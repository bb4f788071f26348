/*
 * Friend request payloads: invite, accept, remove and cancel each name a friend through id_friend,
 * while CallRefresh names none. Each nests a Zenject Factory, so instances are created with their
 * injections done.
 */
using Zenject;

namespace zaltanix.coreserver.calls.friends
{
    public abstract class FriendCall<T> : WebCall<T> where T : FriendCall<T>
    {
        public string id_friend;
    }

    public class CallInvite : FriendCall<CallInvite> { public class Factory : Factory<CallInvite> { } }
    public class CallAccept : FriendCall<CallAccept> { public class Factory : Factory<CallAccept> { } }
    public class CallRemove : FriendCall<CallRemove> { public class Factory : Factory<CallRemove> { } }
    public class CallCancel : FriendCall<CallCancel> { public class Factory : Factory<CallCancel> { } }
    public class CallRefresh : WebCall<CallRefresh> { public class Factory : Factory<CallRefresh> { } }
}
