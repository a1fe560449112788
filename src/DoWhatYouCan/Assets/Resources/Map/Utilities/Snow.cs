/*
 * Drives snowfall: each frame, snowValue (0 to 1) is mapped through particleEmission to the
 * particle system's emission rate, so SetValue changes how dense the snow is.
 */
using UnityEngine;

public class Snow : MonoBehaviour
{
    [Range(0, 1)]
    public float snowValue;

    public AnimationCurve particleEmission;

    public ParticleSystem snowParticles;

    private ParticleSystem.EmissionModule emission;

    void Awake()
    {
        emission = snowParticles.emission;
    }

    public void SetValue(float value)
    {
        snowValue = value;
    }

    void Update()
    {
        emission.rateOverTime = particleEmission.Evaluate(snowValue);
    }
}
