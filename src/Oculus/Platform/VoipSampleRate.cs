/*
 * Lists VOIP sample rates as int enum values, each carrying a Description string.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
    public enum VoipSampleRate : int
    {
        [Description("UNKNOWN")]
        Unknown,

        [Description("HZ24000")]
        HZ24000,

        [Description("HZ44100")]
        HZ44100,

        [Description("HZ48000")]
        HZ48000
    }
}
