/*
 * Drives a beam particle system from a time-of-day curve: Tick hides it when not shown, else
 * reactivates it cleanly and sets emission from the curve.
 */
using UnityEngine;

public class Beams : MonoBehaviour
{
    public ParticleSystem beams;
    private ParticleSystem.EmissionModule emission;

    public AnimationCurve particleEmission;

    void Start()
    {
        // The cached emission module writes through to the particle system.
        emission = beams.emission;
        emission.rateOverTime = 0;
    }

    public void Tick(float normalizedDayTime, bool show)
    {
        
        if (!show)
        {
            beams.gameObject.SetActive(false);
            emission.rateOverTime = 0;
            return;
        }
        else if (!beams.gameObject.activeSelf)
        {
            beams.gameObject.SetActive(true);
            beams.Clear();
            beams.Play();
        }

        emission.rateOverTime = particleEmission.Evaluate(normalizedDayTime);
    }
}
