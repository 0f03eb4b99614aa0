using UnityEngine;

/// <summary>
/// Anything that takes damage: cars, helicopters, pedestrians and enemies.
/// </summary>
public interface IDamageable
{
    void Damage(float amount, Vector3 hitPos, bool useHit, Vector3 lookAt);
    bool IsAlive();
    float CrimeValue();
}
