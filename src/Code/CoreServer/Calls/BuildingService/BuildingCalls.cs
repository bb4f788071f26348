/*
 * Request payloads for the building service, each a WebCall typed on itself. BuildingSystem sets
 * Id and Time before sending, and for CallCreate, StaticId names the template.
 */
namespace zaltanix.coreserver.calls.buildingservice
{
    public abstract class BuildingCall<T> : WebCall<T> where T : BuildingCall<T>
    {
        public string Id;
        public int Time;
        public string buildingId;
    }

    public class CallCreate : BuildingCall<CallCreate>
    {
        public string StaticId;
    }

    public class CallLevelUp : BuildingCall<CallLevelUp> { }
    public class CallFinishLevelUp : BuildingCall<CallFinishLevelUp> { }
    public class CallLevelUpInstantly : BuildingCall<CallLevelUpInstantly> { }
    public class CallBoost : BuildingCall<CallBoost> { }
    public class CallProduce : BuildingCall<CallProduce> { }
    public class CallCollect : BuildingCall<CallCollect> { }
}
