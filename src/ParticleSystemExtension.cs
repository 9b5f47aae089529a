/*
 * Extension methods on Unity's particle emission module, so callers can switch emission on or off
 * and read or set the constant rate over time.
 */
using UnityEngine;

public static class ParticleSystemExtension
{

    public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
    {
        var mod = particleSystem.emission;
        mod.enabled = enabled;
    }

    public static float GetEmissionRate(this ParticleSystem particleSystem)
    {
        var mod = particleSystem.emission;
        // Returns constantMax, which is the rate when the curve is in constant mode.
        return mod.rateOverTime.constantMax;
    }

    public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
    {
        var mod = particleSystem.emission;
        // rateOverTime is a MinMaxCurve struct, so a copy is changed and then assigned back to the
        // module.
        var rate = mod.rateOverTime;
        rate.constantMax = emissionRate;
        mod.rateOverTime = rate;
    }
}
