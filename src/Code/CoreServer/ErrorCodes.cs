namespace zaltanix
{
    /// <summary>The error codes of the calls to the game's server (0: none; the server answers the others).</summary>
    public static class ErrorCodes
    {
        public const int None = 0;
        public const int ConnectionError = 1;
        public const int WrongSession = 2;
        public const int UnknownCall = 3;
        public const int NotFound = 4;
        public const int NotEnoughResources = 5;
        public const int InAppNotPaid = 6;
        public const int SocialNetworkLinkDoesNotExist = 7;
        public const int BadRequest = 8;
    }
}
