using UnityEngine;

namespace cakeslice
{
    /// <summary>
    /// On a worker or the instructor: turns every outline under it on or off.
    /// </summary>
    public class InteractiveOutlineEffect : MonoBehaviour
    {
        public void ActiveOutline(bool _isActive)
        {
            foreach (Outline line in GetComponentsInChildren<Outline>())
            {
                line.enabled = _isActive;
            }
        }
    }
}
