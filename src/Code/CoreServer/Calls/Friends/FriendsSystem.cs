namespace zaltanix.coreserver.calls.friends
{
    // The game binds the friends' system beside the friends' calls and their factories; no script of the game calls on it.
    public class FriendsSystem { }
}
