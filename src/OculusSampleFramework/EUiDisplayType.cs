/*
 * Enumerates display types; EUDT_MaxDislayTypes is three, the count before it.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace OculusSampleFramework
{
    public enum EUiDisplayType { EUDT_WorldGeoQuad, EUDT_OverlayQuad, EUDT_None, EUDT_MaxDislayTypes }
}
