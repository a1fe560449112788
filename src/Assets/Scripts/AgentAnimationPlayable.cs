/*
 * Plays one clip at a time on this object's Animator through a PlayableGraph, destroying the
 * previous graph before each new one is built.
 */
using UnityEngine;
using UnityEngine.Playables;

public class AgentAnimationPlayable : MonoBehaviour
{
    private PlayableGraph playableGraph;

    public Animator mAnimator;

    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip deathAnimation;
    public float animationSpeed;


    void OnDisable()
    {
        // The graph is invalid until a Play method has run or after it is destroyed, so this check
        // is needed.
        if (playableGraph.IsValid())
        {
            playableGraph.Destroy();
        }
    }


    void PlayIdleAnimation()
    {
        // Destroys the old graph first so it doesn't stay alive alongside the new one.
        OnDisable();
        AnimationPlayableUtilities.PlayClip(GetComponent<Animator>(), idleAnimation, out playableGraph);
    }

    void PlayWalkAnimation()
    {
        OnDisable();
        AnimationPlayableUtilities.PlayClip(GetComponent<Animator>(), walkAnimation, out playableGraph);
    }

    void PlayDeathAnimation()
    {
        OnDisable();
        AnimationPlayableUtilities.PlayClip(GetComponent<Animator>(), deathAnimation, out playableGraph);
    }

}
