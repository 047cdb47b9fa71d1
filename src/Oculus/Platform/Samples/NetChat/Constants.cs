using UnityEngine;

namespace Oculus.Platform.Samples.NetChat
{
    /// <summary>
    /// Constants used during this demo.
    /// </summary>
    public static class Constants
    {

        /// <summary>
        /// Size of each voice buffer, in samples or bytes as the consumer reads it; keep both pools
        /// in step.
        /// </summary>
        public const int BUFFER_SIZE = 512;

        public const string BOUT_POOL = "bout_pool";

        public const string FILTER_POOL = "filter_pool";
    }
}
