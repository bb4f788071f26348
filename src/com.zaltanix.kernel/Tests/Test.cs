using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
    /// <summary>An integration test run once its scene is injected: it sets its data up, then tests.</summary>
    public abstract class Test : MonoBehaviour
    {
        protected abstract void SetupData();
        protected abstract void DoTest();

        private void Start()
        {
            SetupData();
            DoTest();
        }
    }
}
