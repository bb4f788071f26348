/*
 * Integration test that checks an ExpirablePartialUniqueList built with a lifetime argument of 2
 * against real elapsed time. SetupData sets the injected test time provider's reference time to
 * zero and builds the list. DoTest first registers a user through a server call. Only when that
 * succeeds does it start the coroutine, which adds item 1 and checks it at about 0, 1, 1.5, 2 and
 * 3 seconds. It then calls SetAsUpdated and expects the item to expire again after another 2.2
 * seconds. A failed registration or any failed assertion fails the test.
 */
using UnityEngine;
using System.Collections;
using Zaltanix.Core.Game.Utils;
using Zenject;
using Zaltanix.Kernel.Collections;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls;

namespace Zaltanix.Tests.ExpirablePartialList
{
	[IntegrationTest.DynamicTest("TestExpirablePartialList")]
	[IntegrationTest.Timeout(10.0f)]
	public class TestExpirablePartialListExpiration : Test
	{
		[Inject(Id = "TEST")]
		private ServerTimeController _timeProvider;

		[Inject]
		private CallUserRegister.Factory _callRegisterFactory;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		public TestExpirablePartialListExpiration()
		{}

		override protected void SetupData()
		{
			// Set before the list is constructed, because the list receives this provider.
			_timeProvider.ServerReferenceTime = 0;
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 2);
		}

		override protected void DoTest()
		{
			_callRegisterFactory.Create()
				.Call(reply => {
					StartCoroutine(Coroutine());
				}, reply => {
					IntegrationTest.Fail("Failed to register user.");
				});
		}

		IEnumerator Coroutine()
		{
			_expirablePartialUniqueList.Add(1);
			float timeToExpire = _expirablePartialUniqueList.CalculateTimeToExpire(1);

			IntegrationTest.Assert(timeToExpire >= 2f, "Calculation for time to expire is incorrect. Calculated: " + timeToExpire + ", expeted: 2.0");
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1),                  "Expired too soon.");

			// WaitForSeconds waits at least the given time, so the checks use one-sided bounds:
			// about one second after adding, the remaining time must be at most 1.
			yield return new WaitForSeconds(1f);
			timeToExpire = _expirablePartialUniqueList.CalculateTimeToExpire(1);
			IntegrationTest.Assert(timeToExpire <= 1f, "Calculation for time to expire is incorrect. Calculated: " + timeToExpire + ", expected 1.0");

			yield return new WaitForSeconds(0.5f);
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1), "Item should have not expired");

			yield return new WaitForSeconds(0.5f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Item should have expired");

			yield return new WaitForSeconds(1f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Item should have expired");

			_expirablePartialUniqueList.SetAsUpdated(1);
			IntegrationTest.Assert(!_expirablePartialUniqueList.IsExpired(1), "Should not be expired just after updating.");

			yield return new WaitForSeconds(2.2f);
			IntegrationTest.Assert(_expirablePartialUniqueList.IsExpired(1), "Should have expired");

			IntegrationTest.Pass();

			yield return null;
		}
	}
}
