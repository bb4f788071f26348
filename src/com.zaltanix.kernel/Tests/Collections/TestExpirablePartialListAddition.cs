/*
 * Integration test for adding to an ExpirablePartialUniqueList<int>: SetupData sets the injected
 * time provider's reference time to 0 and builds a fresh list. DoTest then adds one element and
 * checks count, partial state, expiry and duplicate rejection.
 */
using UnityEngine;
using Zaltanix.Kernel;
using Zaltanix.Kernel.Collections;
using Zaltanix.Core.Game.Utils;
using Zenject;
using zaltanix.coreserver.controllers;
using System;

namespace Zaltanix.Tests.ExpirablePartialList {
    [IntegrationTest.DynamicTest("TestExpirablePartialList")]
	public class TestExpirablePartialListAddition : Test {

        [Inject(Id = "TEST")]
        private ServerTimeController _timeProvider;

        private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;
        
        protected override void SetupData()
        {
            // Sets a known reference time before the list takes the provider, so the expiry check
            // starts from a fixed value.
            _timeProvider.ServerReferenceTime = 0;
            _expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
        }

        protected override void DoTest()
        {
            // Adding object and performing this check
            _expirablePartialUniqueList.Add(1);

            if (_expirablePartialUniqueList.Count < 1) {
                IntegrationTest.Fail("Element not registered in the list as intended.");
                // Each failed check returns, so only one failure is reported and the later checks
                // are skipped.
                return;
            }

            if (_expirablePartialUniqueList.IsComplete(1)) {
                IntegrationTest.Fail("Elements are not partial by default.");
                return;
            }

            if ( _expirablePartialUniqueList.IsExpired(1) ) {
                IntegrationTest.Fail("Recently added element is already expired when it shouldn't.");
                return;
            }

            // Adding again and expecting a failure
            try {
                _expirablePartialUniqueList.Add(1);
                IntegrationTest.Fail("Should have thrown exception with duplicate element.");
                return;
            } catch(Exception) {
                // Pass
            }

            IntegrationTest.Pass();
        }
    }
}
