// Stands in for Android's Android.App.Activity (Mono.Android), which needs the Android workload:
// only the lifecycle start and the title that the code and the launcher use.
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// A screen of the app. The system (here the launcher) creates it, sets its Title from its label
    /// and calls OnCreate to start it.
    /// </summary>
    public class Activity
    {
        public string Title { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }
}
