// Replacement for the FPS player asset's FPSPlayer, which cannot be had here: only the hit points
// that the terrorists' fire lowers.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100.0f;

    public void ApplyDamage(float damage, Transform attacker, bool isSplash)
    {
        hitPoints = Mathf.Clamp(hitPoints - damage, 0, hitPoints);
    }
}
