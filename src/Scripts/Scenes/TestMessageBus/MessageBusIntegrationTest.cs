/*
 * Checks that an event published through the message bus reaches a handler subscribed earlier:
 * once the scene has started, the test resolves the bus from the scene's Zenject container,
 * subscribes a handler for EventDemo, then publishes one EventDemo through the global subscriber
 * binding and passes or fails from inside that handler.
 */
using UnityEngine;
using Zenject;
using Zaltanix.Messaging;
using Zaltanix.Kernel;


namespace Zaltanix.Kernel
{

    [IntegrationTest.DynamicTest("TestMessageBus")]
    [IntegrationTest.Timeout(30)]
    public class MessageBusIntegrationTest : MonoBehaviour
    {


        const int EventTypeTest = 1;
     

        // Use this for initialization
        void Start()
        {             
            DoTest();
        }

        public void DoTest(){                        
            var sceneContext = GameObject.FindObjectOfType<SceneContext>();
            DiContainer _container = sceneContext.Container;
            IMessageBus messageBus = _container.Resolve<IMessageBus>();         
            
            // The handler must be registered before Notify runs below, or the event is published
            // with no listener and the test ends only by timeout.
            messageBus.Subscribe<EventDemo>(e => {
                if (e != null){                                                  
                    IntegrationTest.Pass();
                } else{
                    IntegrationTest.Fail();
                }
            });
            // The same variable now holds the instance bound to IMessageBusGlobalSubscriber, so
            // the event is published through that binding while the handler was subscribed through
            // the IMessageBus one.
            messageBus = _container.Resolve<IMessageBusGlobalSubscriber>();
            messageBus.Notify<EventDemo>(new EventDemo());
        
        }



    }

}
