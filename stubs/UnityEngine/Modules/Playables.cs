// Stand-in for UnityEngine.Playables (PlayableDirector, PlayableAsset, PlayableGraph, AnimationPlayableUtilities) and UnityEngine.Timeline's
// TimelineAsset: a director runs for the duration of its asset in game time.
using System;

namespace UnityEngine.Playables
{
    public enum PlayState
    {
        Paused,
        Playing
    }

    // Play runs the director for `duration` seconds of game time (Time.deltaTime, counted in its
    // Update); then it stops, goes back to time 0 and raises `stopped` with itself. Stop does the same at once.
    public class PlayableDirector : MonoBehaviour
    {
        private double timeState;
        private PlayState stateValue = PlayState.Paused;

        public event Action<PlayableDirector> stopped;

        public PlayableAsset playableAsset { get; set; }

        // The length of the asset it plays.
        public double duration
        {
            get { return playableAsset == null ? 0 : playableAsset.duration; }
        }

        public double time
        {
            get { return timeState; }
            set { timeState = value; }
        }

        public PlayState state
        {
            get { return stateValue; }
        }

        public void Play()
        {
            stateValue = PlayState.Playing;
        }

        public void Stop()
        {
            if (stateValue != PlayState.Playing)
            {
                return;
            }
            stateValue = PlayState.Paused;
            timeState = 0;
            if (stopped != null)
            {
                stopped(this);
            }
        }

        void Update()
        {
            if (stateValue != PlayState.Playing)
            {
                return;
            }
            timeState += Time.deltaTime;
            if (timeState >= duration)
            {
                Stop();
            }
        }
    }

    public abstract class PlayableAsset : ScriptableObject
    {
        public virtual double duration
        {
            get { return 0; }
        }
    }

    // A graph made to play one clip on an Animator. Nothing is evaluated headless; it is only created and destroyed.
    public struct PlayableGraph
    {
        private bool created;

        internal static PlayableGraph Create()
        {
            return new PlayableGraph { created = true };
        }

        public bool IsValid()
        {
            return created;
        }

        // Destroying a graph that was never made (or already destroyed) does nothing here.
        public void Destroy()
        {
            created = false;
        }
    }

    public static class AnimationPlayableUtilities
    {
        /// <summary>
        /// The animator and clip are ignored and the graph is only marked as made. In Unity, the
        /// graph plays the clip on the animator.
        /// </summary>
        public static void PlayClip(Animator animator, AnimationClip clip, out PlayableGraph graph)
        {
            graph = PlayableGraph.Create();
        }
    }
}

namespace UnityEngine.Timeline
{
    // A timeline: headless it has no tracks, only its length.
    public class TimelineAsset : Playables.PlayableAsset
    {
        public enum DurationMode
        {
            BasedOnClips,
            FixedLength
        }

        public DurationMode durationMode { get; set; }
        public double fixedDuration { get; set; }

        public override double duration
        {
            get { return durationMode == DurationMode.FixedLength ? fixedDuration : 0; }
        }
    }
}
