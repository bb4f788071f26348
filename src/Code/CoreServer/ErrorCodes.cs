/*
 * Numeric result codes shared by the calls and the client systems. Zero means success, 1 to 8 are
 * general server and connection outcomes, the 100s are item results and the 200s are building
 * results. WebCall and WebCallEngine treat any value other than None as a failure, and the engine
 * reports it through SyncErrorEvent.
 */
namespace zaltanix
{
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

        // What the items' and buildings' systems answer before calling the server
        public const int ItemsNone = None;
        public const int ItemsInventoryNotFound = 101;
        public const int ItemsInvalidSlot = 102;
        public const int ItemsSlotEmpty = 103;
        public const int ItemsSlotOccupied = 104;
        public const int ItemsNotEnoughQuantity = 105;
        public const int ItemsItemNotFound = 106;
        public const int ItemsTemplateNotFound = 107;
        public const int ItemsInventoryFull = 108;
        /// <summary>
        /// Like ItemsNone, this equals None, so success is the same zero in every group.
        /// </summary>
        public const int BuildingsNone = None;
        public const int BuildingsNotFound = 201;
        public const int BuildingsTemplateNotFound = 202;
        public const int BuildingsAlreadyExists = 203;
        public const int BuildingsIsBuilding = 204;
        public const int BuildingsNotBuilding = 205;
        public const int BuildingsNotFinished = 206;
        public const int BuildingsWrongLevel = 207;
        public const int BuildingsNotEnoughResources = 208;
        public const int BuildingsAlreadyBoosted = 209;
    }
}
