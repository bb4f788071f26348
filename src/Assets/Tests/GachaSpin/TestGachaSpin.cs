/*
 * Registers a fresh user through the server call and then launches the "TEST_SPIN1" gacha spin,
 * expecting its first prize to be "gold". DoTest starts only from TestRegister's success callback.
 * The Fail helper sets _failed so that DoTest can skip Pass.
 */
using UnityEngine;
using System.Collections;
using Zaltanix.Core.Game.Utils;
using Zenject;
using zaltanix.gacha;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using System;

[IntegrationTest.DynamicTest("TestGacha")]
[IntegrationTest.Timeout(2.0f)]
public class TestGachaSpin : MonoBehaviour
{
	private GachaSpinSystem _gachaSpinSystem;
	private DiContainer _container;
	private bool _failed;

	private void Start()
	{
		SceneContext sceneContext = FindObjectOfType<SceneContext>();
		_container = sceneContext.Container;

		TestRegister();
	}

	private void TestRegister()
	{
		CallUserRegister call = _container.Resolve<CallUserRegister>();
		// The UTC timestamp makes the device name differ between runs.
		call.device = "EDITOR TEST DEVICE-" + DateTime.UtcNow;
		call.Call(callObject =>
		{
			StartCoroutine(DoTest());
		},
			callObject =>
		{
			IntegrationTest.Fail("Login error");
		});
	}

	private IEnumerator DoTest()
	{
		_gachaSpinSystem = _container.Resolve<GachaSpinSystem>();

		yield return StartCoroutine(TestSpinLaunch());

		if(_failed)
			yield break;

		yield return new WaitForSeconds(1.0f);

		IntegrationTest.Pass();
	}

	private IEnumerator TestSpinLaunch()
	{
		_gachaSpinSystem.LaunchSpin("TEST_SPIN1", prizes =>
		{
			if(prizes[0].json != "gold")
			{
				Fail("TestSpinLaunch wrong prize");
			}
		},
		errorCode =>
		{
			Fail("TestSpinLaunch error: " + errorCode);
		});

		// The spin callbacks are not awaited directly. This 0.2 s wait is the time they get before
		// DoTest reads _failed.
		yield return new WaitForSeconds(0.2f);
	}

	private void Fail(string text)
	{
		IntegrationTest.Fail(text);
		_failed = true;
	}
}
