// Stand-in for Unity Test Tools' IntegrationTest: the test scripts report pass or fail through it and
// the runner reads the result. Not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IntegrationTest
{
    public enum eResult { None, Passed, Failed }

    public static eResult result { get; private set; }
    public static readonly List<string> failures = new List<string>();

    static IntegrationTest() { Host.resetting += Reset; }

    public static void Reset()
    {
        result = eResult.None;
        failures.Clear();
    }

    public static void Pass() { Report(eResult.Passed, null); }
    public static void Fail() { Fail("IntegrationTest.Fail"); }
    public static void Fail(string reason) { Report(eResult.Failed, reason); }
    /// <summary>
    /// The GameObject is ignored in this stub, so all tests share one result; Unity Test Tools uses
    /// it to find the test component that is reporting.
    /// </summary>
    public static void Fail(GameObject go, string reason) { Fail(reason); }
    public static void Assert(bool condition) { Assert(condition, "Assertion failed"); }
    public static void Assert(bool condition, string message) { if (!condition) Fail(message); }
    public static void Assert(GameObject go, bool condition, string message) { Assert(condition, message); }

    private static void Report(eResult value, string reason)
    {
        if (reason != null)
        {
            failures.Add(reason);
            Debug.Log("IntegrationTest failed: " + reason);
        }
        if (result == eResult.None) result = value;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DynamicTestAttribute : Attribute
    {
        public string sceneName { get; }
        public DynamicTestAttribute(string sceneName) { this.sceneName = sceneName; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TimeoutAttribute : Attribute
    {
        public float timeout { get; }
        public TimeoutAttribute(float seconds) { timeout = seconds; }
    }
}
