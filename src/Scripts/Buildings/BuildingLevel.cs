using UnityEngine;

// One level of a building: the look of that level and what the level gives.
public class BuildingLevel : MonoBehaviour
{
    // The resources needed to upgrade to this level.
    public ResourceQuantity[] upgradeRequirementsLevel = new ResourceQuantity[0];
    // Capacity of a hut or a storage, output of a production building.
    public int effectiveness;
    public int maxWorkers;

    // Shown while the building is in use (the smoke of a hut with sleepers).
    public ParticleSystem[] usageParticles = new ParticleSystem[0];
    // Played once when a piece of work is finished.
    public ParticleSystem[] finishWorkParticles = new ParticleSystem[0];
    // Its float "Progress" follows the work in progress.
    public Animator workAnimator;

    static readonly int Progress = Animator.StringToHash("Progress");

    public void SetUsage(bool inUse)
    {
        for (int i = 0; i < usageParticles.Length; i++)
        {
            if (inUse && !usageParticles[i].isPlaying)
            {
                usageParticles[i].Play(true);
            }
            else if (!inUse && usageParticles[i].isPlaying)
            {
                usageParticles[i].Stop(true);
            }
        }
    }

    public void SetAnimationState(float normalizedTime)
    {
        if (workAnimator != null)
        {
            workAnimator.SetFloat(Progress, normalizedTime);
        }
    }

    public void FinishWork()
    {
        for (int i = 0; i < finishWorkParticles.Length; i++)
        {
            finishWorkParticles[i].Clear();
            finishWorkParticles[i].Play(true);
        }
    }
}
