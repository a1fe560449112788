// Stand-in for FMOD Studio and its Unity integration (FMOD, FMOD.Studio, FMODUnity): sound output is a device, so events, parameters and bus volumes are plain state, and every sound started is logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        IMMEDIATE
    }

    public struct PARAMETER_ID
    {
        internal string name;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public PARAMETER_ID id;
    }

    public struct EventDescription
    {
        internal string path;

        // The banks are not loaded headless, so every parameter name an event is asked for exists.
        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            parameter = new PARAMETER_DESCRIPTION();
            if (path == null || string.IsNullOrEmpty(name))
            {
                return path == null ? RESULT.ERR_INVALID_HANDLE : RESULT.ERR_INVALID_PARAM;
            }
            parameter.id.name = name;
            return RESULT.OK;
        }
    }

    internal class EventState
    {
        internal string path;
        internal bool playing;
        internal bool released;
        internal readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
    }

    // A handle to one event instance; the default handle is invalid, as in FMOD.
    public struct EventInstance
    {
        internal EventState state;

        // Read-outs for tests (not part of FMOD's API).
        public string Path { get { return state == null ? null : state.path; } }
        public bool IsPlaying { get { return state != null && state.playing; } }
        public bool IsReleased { get { return state == null || state.released; } }
        public IReadOnlyDictionary<string, float> Parameters { get { return state == null ? null : state.parameters; } }

        public RESULT start()
        {
            if (state == null || state.released)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.playing = true;
            FMODUnity.RuntimeManager.StartedEvents.Add(state.path);
            UnityEngine.Debug.Log("[FMOD] start " + state.path);
            return RESULT.OK;
        }

        // The instance goes away once it has stopped; a playing one keeps playing until then.
        public RESULT release()
        {
            if (state == null || state.released)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.released = true;
            if (!state.playing)
            {
                FMODUnity.RuntimeManager.Instances.Remove(this);
            }
            return RESULT.OK;
        }

        public RESULT getDescription(out EventDescription description)
        {
            description = new EventDescription();
            if (state == null || state.released)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            description.path = state.path;
            return RESULT.OK;
        }

        /// <summary>
        /// ignoreseekspeed is not read and the value is kept as given; FMOD clamps it to the
        /// parameter's range and moves to it at its seek speed.
        /// </summary>
        public RESULT setParameterByID(PARAMETER_ID id, float value, bool ignoreseekspeed = false)
        {
            if (state == null || state.released)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (id.name == null)
            {
                return RESULT.ERR_INVALID_PARAM;
            }
            state.parameters[id.name] = value;
            return RESULT.OK;
        }

        /// <summary>
        /// The mode is not read, so an instance always stops at once; FMOD's ALLOWFADEOUT would let
        /// it fade out first.
        /// </summary>
        public RESULT stop(STOP_MODE mode)
        {
            if (state == null || state.released && !state.playing)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.playing = false;
            if (state.released)
            {
                FMODUnity.RuntimeManager.Instances.Remove(this);
            }
            return RESULT.OK;
        }
    }

    internal class BusState
    {
        internal string path;
        internal float volume = 1f;
    }

    public struct Bus
    {
        internal BusState state;

        // Read-outs for tests (not part of FMOD's API).
        public string Path { get { return state == null ? null : state.path; } }
        public float Volume { get { return state == null ? 0f : state.volume; } }

        public RESULT setVolume(float volume)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            state.volume = volume;
            return RESULT.OK;
        }

        // Events are not routed headless: all of them play through the master bus "bus:/", so only it has events to stop.
        public RESULT stopAllEvents(STOP_MODE stopMode)
        {
            if (state == null)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            if (state.path == "bus:/")
            {
                foreach (EventInstance instance in FMODUnity.RuntimeManager.Instances.ToArray())
                {
                    instance.stop(stopMode);
                }
            }
            UnityEngine.Debug.Log("[FMOD] stop all events on " + state.path);
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        // Every event path started, one-shots included, in order (for tests).
        public static readonly List<string> StartedEvents = new List<string>();

        // The event instances created and not yet gone (for tests).
        public static readonly List<EventInstance> Instances = new List<EventInstance>();

        private static readonly Dictionary<string, BusState> buses = new Dictionary<string, BusState>();

        public static void PlayOneShot(string path, Vector3 position = new Vector3())
        {
            if (string.IsNullOrEmpty(path))
            {
                UnityEngine.Debug.LogWarning("[FMOD] event not found: \"" + path + "\"");
                return;
            }
            StartedEvents.Add(path);
            UnityEngine.Debug.Log(string.Format(CultureInfo.InvariantCulture, "[FMOD] play {0} at ({1:0.##}, {2:0.##}, {3:0.##})", path, position.x, position.y, position.z));
        }

        public static EventInstance CreateInstance(string path)
        {
            EventInstance instance = new EventInstance();
            if (string.IsNullOrEmpty(path))
            {
                UnityEngine.Debug.LogWarning("[FMOD] event not found: \"" + path + "\"");
                return instance;
            }
            instance.state = new EventState { path = path };
            Instances.Add(instance);
            return instance;
        }

        /// <summary>
        /// Any path gives a working bus, made on first use; FMOD's lookup fails for a bus not in
        /// the loaded banks.
        /// </summary>
        public static Bus GetBus(string path)
        {
            BusState state;
            if (!buses.TryGetValue(path, out state))
            {
                state = new BusState { path = path };
                buses[path] = state;
            }
            return new Bus { state = state };
        }
    }
}
