/*
 * Identifies settings by enum value, with None as the zero default.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Setting
{
    public enum SettingID
    {
        None,
        LANGGUAGE,
        SOUND,
        YUMBO_SPEED
    }
}
