// Stand-in for MasterAudio (DarkTonic.MasterAudio): no audio here; each sound played prints one line
// to standard output unless everything is muted.
using System;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        static bool muted;

        public static void PlaySound(string sType)
        {
            if (!muted) Console.WriteLine("[sound] " + sType);
        }

        public static void MuteEverything()
        {
            muted = true;
        }

        public static void UnmuteEverything()
        {
            muted = false;
        }

        /// <summary>Back to unmuted; the engine's reset calls this.</summary>
        internal static void Reset()
        {
            muted = false;
        }
    }
}
