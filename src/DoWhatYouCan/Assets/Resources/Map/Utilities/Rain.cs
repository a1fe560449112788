/*
 * Each frame a 0 to 1 rain intensity is mapped through a curve to one emission rate shared by the
 * rain and splash particles; StartRain and StopRain tween it to 1 or 0 over 40 seconds after a
 * delay.
 */
using DG.Tweening;
using UnityEngine;

public class Rain : MonoBehaviour
{
    [Range(0, 1)]
    public float rainValue;

    public AnimationCurve particleEmission;

    public ParticleSystem rainParticles;
    public ParticleSystem splashParticles;

    private ParticleSystem.EmissionModule rainEmission;
    private ParticleSystem.EmissionModule splashEmission;

    void Awake()
    {
        rainEmission = rainParticles.emission;
        splashEmission = splashParticles.emission;
    }

    public void SetValue(float value)
    {
        rainValue = value;
    }

    void Update()
    {
        var rate = particleEmission.Evaluate(rainValue);
        rainEmission.rateOverTime = rate;
        splashEmission.rateOverTime = rate;
    }

    public void StartRain(float delay)
    {
        // Ramps from whatever the current value is.
        DOTween.To(() => rainValue, x => rainValue = x, 1f, 40f).SetDelay(delay);
    }

    public void StopRain(float delay)
    {
        DOTween.To(() => rainValue, x => rainValue = x, 0, 40f).SetDelay(delay);
    }
}
