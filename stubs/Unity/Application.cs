// Stand-in for Unity's UnityEngine.Application, Screen, Display and FullScreenMode, written for this project: not Unity's code.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Only sets a flag in this stub, unlike Unity, which closes the running player.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }
    }

    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3,
    }

    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;
        private static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen => s_Mode != FullScreenMode.Windowed;

        public static FullScreenMode fullScreenMode
        {
            set => s_Mode = value;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            s_Width = width;
            s_Height = height;
            s_Mode = fullscreenMode;
        }

        internal static void Reset() => SetResolution(1920, 1080, FullScreenMode.FullScreenWindow);
    }

    public sealed class Display
    {
        public static Display main { get; } = new Display();

        /// <summary>
        /// Fixed at 1920 by 1080 in this stub, unlike Unity, which gives the display's native
        /// resolution.
        /// </summary>
        public int systemWidth => 1920;
        public int systemHeight => 1080;
    }
}
