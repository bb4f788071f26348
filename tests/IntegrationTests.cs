/*
 * Runs each game type marked with IntegrationTest.DynamicTestAttribute as one case of an xunit
 * theory. Tests lists their names in sorted order, and Runs finds the type by name again. Run
 * builds a scene with the test-type installers from the same namespace and adds the test type as a
 * component on a new GameObject. It runs any Setup action for that name, then waits for
 * IntegrationTest.result to leave None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace IdleCats.Tests
{
    [Collection("Scene")]
    public class IntegrationTests
    {
        // What a test's own run does at the stand-ins before it starts (a purchase the test makes is paid at the store).
        private static readonly Dictionary<string, Action> Setup = new Dictionary<string, Action>
        {
            { "TestInAppCall", () => GameServer.Store.MarkPaid("test_inapp") },
        };

        public static IEnumerable<object[]> Tests()
        {
            return Example.Scene.Game.GetTypes()
                .Where(t => t.IsDefined(typeof(IntegrationTest.DynamicTestAttribute), false))
                .OrderBy(t => t.Name).Select(t => new object[] { t.Name });
        }

        [Theory]
        [MemberData(nameof(Tests))]
        public void Runs(string name)
        {
            Run(Example.Scene.Game.GetTypes().First(t => t.Name == name && t.IsDefined(typeof(IntegrationTest.DynamicTestAttribute), false)));
        }

        internal static void Run(Type type)
        {
            string name = type.Name;
            // With no TimeoutAttribute the wait limit is 5.
            var timeout = (IntegrationTest.TimeoutAttribute)Attribute.GetCustomAttribute(type, typeof(IntegrationTest.TimeoutAttribute));
            var ownInstallers = Example.Scene.Game.GetTypes()
                .Where(t => typeof(Zenject.MonoInstaller).IsAssignableFrom(t) && Example.Scene.IsTestType(t) && t.Namespace == type.Namespace);

            Example.Scene.Build(ownInstallers, () => new GameObject(name).AddComponent(type));
            // The Setup action runs after the scene is built, before the wait starts.
            if (Setup.ContainsKey(name)) Setup[name]();
            Host.RunUntil(() => IntegrationTest.result != IntegrationTest.eResult.None, timeout != null ? timeout.timeout : 5f);

            // A result still at None after the wait is reported as a timeout. Otherwise the
            // recorded failures are joined with "; ".
            Assert.True(IntegrationTest.result == IntegrationTest.eResult.Passed,
                name + ": " + (IntegrationTest.result == IntegrationTest.eResult.None ? "timed out" : string.Join("; ", IntegrationTest.failures)));
        }
    }
}
