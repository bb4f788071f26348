/*
 * Base for scene tests: Unity's Start runs SetupData then DoTest, once each, in that order.
 */
using UnityEngine;

namespace Zaltanix.Core.Game.Utils
{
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
