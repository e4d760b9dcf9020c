// Replacement for the Greyman OffScreenIndicator asset: the tracked targets; no arrows are drawn.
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
