// Replacement for the Greyman OffScreenIndicator asset, which cannot be had here: it keeps the set of
// tracked targets; drawing their arrows is the renderer's and is not done.
using System.Collections.Generic;
using UnityEngine;

namespace Greyman
{
    public class OffScreenIndicator : MonoBehaviour
    {
        public readonly HashSet<Transform> targets = new HashSet<Transform>();

        public void AddIndicator(Transform target, int indicatorID)
        {
            targets.Add(target);
        }

        public void RemoveIndicator(Transform target)
        {
            targets.Remove(target);
        }
    }
}
