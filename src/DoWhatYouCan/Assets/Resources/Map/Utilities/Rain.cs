using DG.Tweening;
using UnityEngine;

public class Rain : MonoBehaviour
{
    [Range(0, 1)]
    public float rainValue;

    public AnimationCurve particleEmission;

    public ParticleSystem rainParticles;
    public ParticleSystem splashParticles;

    private ParticleSystem.EmissionModule emission1;
    private ParticleSystem.EmissionModule emission2;

    void Awake()
    {
        emission1 = rainParticles.emission;
        emission2 = splashParticles.emission;
    }

    public void SetValue(float value)
    {
        rainValue = value;
    }

    void Update()
    {
        var rate = particleEmission.Evaluate(rainValue);
        emission1.rateOverTime = rate;
        emission2.rateOverTime = rate;
    }

    public void StartSnow(float delay)
    {
        DOTween.To(() => rainValue, x => rainValue = x, 1f, 40f).SetDelay(delay);
    }

    public void StopSnow(float delay)
    {
        DOTween.To(() => rainValue, x => rainValue = x, 0, 40f).SetDelay(delay);
    }
}
