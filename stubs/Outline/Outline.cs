// Stand-in for the cakeslice Outline Effect (the asset is absent): an outline is shown while the component is enabled.
using UnityEngine;

namespace cakeslice
{
    /// <summary>Marks its renderer for the outline effect; enabled is whether the outline shows.</summary>
    public class Outline : MonoBehaviour
    {
    }
}
