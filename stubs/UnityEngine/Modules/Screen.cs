// Stand-in for UnityEngine.Screen, Resolution, QualitySettings and RenderSettings: settings kept as set, for a headless run.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    // A 1920x1080 screen at 60 Hz unless the game or a test sets another resolution.
    public static class Screen
    {
        static int screenWidth = 1920;
        static int screenHeight = 1080;
        static int screenRefreshRate = 60;
        static Resolution[] available =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static bool fullScreen { get; set; } = true;

        // The modes the display offers, smallest first.
        public static Resolution[] resolutions
        {
            get { return (Resolution[])available.Clone(); }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = screenWidth, height = screenHeight, refreshRate = screenRefreshRate }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen, 0);
        }

        /// <summary>
        /// The new size shows in width, height and currentResolution at once, and fullScreen is set
        /// too. Unity applies a resolution switch only when the current frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            screenWidth = width;
            screenHeight = height;
            if (preferredRefreshRate > 0)
            {
                screenRefreshRate = preferredRefreshRate;
            }
            fullScreen = fullscreen;
        }

        // Driver: the modes a test display offers.
        public static void SetAvailableResolutions(params Resolution[] modes)
        {
            available = modes == null ? new Resolution[0] : (Resolution[])modes.Clone();
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
        public static float fogDensity { get; set; } = 0.01f;
    }
}
