/*
 * Integration test that builds an ExpirablePartialUniqueList<int> from the time provider injected
 * with id "TEST" and checks that a new list starts empty.
 */
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using Zenject;

namespace Zaltanix.Tests.ExpirablePartialList {
    [IntegrationTest.DynamicTest("TestExpirablePartialList")]
	public class TestExpirablePartialListCreation : Test {

        [Inject(Id = "TEST")] 
        private ITimeProvider _timeProvider;

        private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;
        
        protected override void SetupData()
        {
            _expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
        }

        protected override void DoTest()
        {
            // A list that was just built holds no elements, so any other count is reported as a
            // failure.
            if (_expirablePartialUniqueList.Count != 0) {
                IntegrationTest.Fail();
            }

            IntegrationTest.Pass();
        }
    }
}
