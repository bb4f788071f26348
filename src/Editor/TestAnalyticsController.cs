/*
 * MonoBehaviour for manually exercising the injected analytics provider. Start initializes the
 * provider, so the send methods should be called only after Start has run. Each public method
 * builds one sample event (error, resource, business or design) from fixed values and passes it to
 * SendEvent. A message is logged only when SendEvent returns true; a false result produces no
 * output.
 */
using System.Collections.Generic;
using Zaltanix.Core.Analytics;
using Zaltanix.Frameworks.MVC;
using UnityEngine;
using Zenject;

namespace zaltanix.idlecats.Analytics
{
    public class TestAnalyticsController : MonoBehaviour
    {
        [Inject]
        public IAnalyticsProvider AnalyticsController { get; private set; }

        private void Start()
        {
            this.AnalyticsController.Initialize();
        }

        public void SendErrorEvent()
        {
            bool result = this.AnalyticsController.SendEvent(new ErrorEvent("INF_EVENT", ErrorEvent.ESeverity.INFO, "This is an error example"));
            if (result)
            {
                UnityEngine.Debug.Log("Error event sent");
            }
        }

        public void SendResourceEvent()
        {
            bool result = this.AnalyticsController.SendEvent(new ResourceEvent(ResourceEvent.EType.SINK, "Weapons", "Sword of Fire", 100, "gold"));
            if (result)
            {
                UnityEngine.Debug.Log("Error event sent");
            }
        }

        public void SendBusinessEvent()
        {
            bool result = this.AnalyticsController.SendEvent(new BusinessEvent("GEMS", "GEMS_PACK_100", 100, "100", "gems", "RECEPIT_WHATEVER", null, null));
            if (result)
            {
                UnityEngine.Debug.Log("Business event sent");
            }
        }

        public void SendDesignEvent()
        {
            // Every key here matches a name in the categories list below, so both describe the
            // same two categories.
            Dictionary<string, string> categoryParams = new Dictionary<string, string>
                                                        {
                                                            { "CATEGORY_A", "1" },
                                                            { "CATEGORY_B", "2" }
                                                        };

            var categories = new List<string> { "CATEGORY_A", "CATEGORY_B" };
            // The integer 10 is passed as the event value; the other call site uses a float (0f)
            // in this position.
            var result = this.AnalyticsController.SendEvent(new DesignEvent("DESIGN", categoryParams, categories, 10));
            if (result)
            {
                UnityEngine.Debug.Log("Design event sent");
            }
        }
    }
}
