// Replacement for the FPS player asset's FPSPlayer: only the hit points that the terrorists lower.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public float hitPoints = 100.0f;

    public void ApplyDamage(float damage, Transform attacker, bool isSplash)
    {
        hitPoints = Mathf.Clamp(hitPoints - damage, 0, hitPoints);
    }
}
