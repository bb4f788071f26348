/*
 * Checks that a value added to and then removed from an ExpirablePartialUniqueList leaves the list
 * empty, and that asking about the removed value afterwards throws. SetupData resets the injected
 * server clock to zero and builds the list. DoTest uses that list, reports through IntegrationTest
 * and returns after the first failure.
 */
using UnityEngine;
using Zaltanix.Core.Game.Utils;
using Zenject;
using Zaltanix.Kernel.Collections;
using zaltanix.coreserver.controllers;

namespace Zaltanix.Tests.ExpirablePartialList
{
	[IntegrationTest.DynamicTest("TestExpirablePartialList")]
	public class TestExpirablePartialListRemoval : Test
	{
		[Inject(Id = "TEST")]
		private ServerTimeController _timeProvider;

		private ExpirablePartialUniqueList<int> _expirablePartialUniqueList;

		public TestExpirablePartialListRemoval()
		{}

		override protected void SetupData()
		{
			_timeProvider.ServerReferenceTime = 0;
			_expirablePartialUniqueList = new ExpirablePartialUniqueList<int>(_timeProvider, 1);
		}
		
		override protected void DoTest()
		{
			_expirablePartialUniqueList.Add(1);
			_expirablePartialUniqueList.Remove(1);

			// Check if removal was done correctly
			if(_expirablePartialUniqueList.Count > 0)
			{
				IntegrationTest.Fail("Element not removed properly.");
				return;
			}

			try
			{
				// Any exception type counts as the expected outcome, because the catch below takes
				// System.Exception.
				bool isExpired = _expirablePartialUniqueList.IsExpired(1);

				IntegrationTest.Fail("Should have thrown exception for missing element.");
				return;
			}
			catch (System.Exception)
			{}

			try
			{
				// Same rule as IsExpired: IsComplete must throw for a value no longer in the list.
				bool isComplete = _expirablePartialUniqueList.IsComplete(1);

				IntegrationTest.Fail("Should have thrown exception for missing element.");
				return;
			}
			catch (System.Exception)
			{}

			IntegrationTest.Pass();
		}
	}
}
