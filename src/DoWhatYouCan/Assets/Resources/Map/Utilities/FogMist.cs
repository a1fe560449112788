/*
 * Scales scene fog and cloud material parameters by the strongest weather factor. Start shows or
 * hides clouds from a stored setting. Tick takes the day-cycle position and picks the largest of
 * snow, rain and a coldness curve, capped at 1. That value drives fog density and the cloud
 * shader, and Tick returns it.
 */
using UnityEngine;

public class FogMist : MonoBehaviour
{
    private float maxFogValue = 0.04f;


    [SerializeField]
    private bool showCloud;
    public GameObject clouds;

    public Snow snowSystem;
    public Rain rainSystem;

    public Material cloudMat;
    public AnimationCurve fogCurve;
    public AnimationCurve cloudCurve;
    public AnimationCurve coldnessCurve;

    void Start()
    {

        if (PlayerPrefs.HasKey(Settings.cloudValue))
        {           
            // Any nonzero stored value enables clouds.
            showCloud = PlayerPrefs.GetInt(Settings.cloudValue) == 0 ? false : true;
        }
        else
        {
            showCloud = Settings.defaultCloudValue;
        }
        clouds.SetActive(showCloud);
    }

    public float Tick(float normalizedDayCycle)
    {
        var coldness = coldnessCurve.Evaluate(normalizedDayCycle);

        var snowValue = snowSystem.snowValue;
        var rainValue = rainSystem.rainValue;

        var maxValue = snowValue;
        if (rainValue > maxValue)
        {
            maxValue = rainValue;
        }
        if (coldness > maxValue)
        {
            maxValue = coldness;
        }

        // Only an upper cap is applied; for example rain 0.7, snow 0.2 and coldness 1.3 give 1, so
        // fog density reaches 0.04.
        maxValue = Mathf.Min(1, maxValue);

        RenderSettings.fogDensity = maxFogValue * maxValue;
        RenderSettings.fogColor = RenderSettings.ambientLight;
        var fogValue = fogCurve.Evaluate(maxValue);
        var cloudValue = cloudCurve.Evaluate(maxValue);
        cloudMat.SetFloat("_Fog", fogValue);
        cloudMat.SetFloat("_Clouds", cloudValue);

        return maxValue;
    }
}
