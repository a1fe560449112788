using UnityEngine;

// the sparks of an explosion: restarts its particle systems from the first frame
public class SparkParticles : MonoBehaviour
{
    public ParticleSystem[] sparks;

    public void Play()
    {
        for (int i = 0; i < sparks.Length; i++)
        {
            sparks[i].Clear();
            sparks[i].Play();
        }
    }
}
