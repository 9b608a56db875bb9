// Stand-in for the Java side of Unity's Android player: com.unity3d.player.UnityPlayer and its
// currentActivity (an android.app.Activity). Reached through AndroidJavaClass, which looks Java
// class names up under the "Java." namespace prefix.

namespace Java.android.app
{
    /// <summary>
    /// The game's activity. Nothing here calls into it; it is only handed to the SDK's init.
    /// </summary>
    public class Activity
    {
    }
}

namespace Java.com.unity3d.player
{
    public static class UnityPlayer
    {
        public static readonly Java.android.app.Activity currentActivity = new Java.android.app.Activity();
    }
}
