/*
 * Two friend-related model types with no members of their own.
 */
namespace zaltanix.coreserver.friends
{
    public class FriendModel { }

    public class SuggestedFriendsModel { }
}
