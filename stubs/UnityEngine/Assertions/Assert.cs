// Stand-in for UnityEngine.Assertions (Unity is absent).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>
        /// A failure is logged as an error here. Unity logs it as an assertion.
        /// </summary>
        public static void IsTrue(bool condition) { if (!condition) Debug.LogError("Assertion failed"); }
        public static void IsTrue(bool condition, string message) { if (!condition) Debug.LogError("Assertion failed: " + message); }
    }
}
