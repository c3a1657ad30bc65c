// Stands in for what Android does when the app's icon is tapped: it finds the activity marked
// MainLauncher, creates it, gives it the title from its label and starts it with OnCreate.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.OS;

namespace StandIn
{
    public static class Launcher
    {
        /// <summary>
        /// Starts the app in this program's folder with the touch screen stand-in installed, and returns
        /// the activity once OnCreate returns, which is when the game has ended.
        /// </summary>
        public static Activity Launch()
        {
            string folder = AppContext.BaseDirectory;
            string androidAssembly = typeof(Activity).Assembly.GetName().Name;
            // The app's assemblies are those built against Android; among them, the activity that
            // the icon starts.
            Type activityType = Directory.GetFiles(folder, "*.dll")
                .Select(Assembly.LoadFrom)
                .Where(assembly => assembly.GetReferencedAssemblies().Any(reference => reference.Name == androidAssembly))
                .SelectMany(assembly => assembly.GetTypes())
                .Single(type => type.IsSubclassOf(typeof(Activity)) && type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

            var activity = (Activity)Activator.CreateInstance(activityType);
            activity.Title = ResolveLabel(folder, activityType.GetCustomAttribute<ActivityAttribute>().Label);

            TouchScreen.Install();
            // OnCreate is protected, as on Android, where the system calls it.
            activityType.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(Bundle) })
                .Invoke(activity, BindingFlags.DoNotWrapExceptions, null, new object[] { null }, null);
            return activity;
        }

        /// <summary>
        /// A label "@string/name" is the string of that name in the app's Resources/values/strings.xml;
        /// any other label is the text itself.
        /// </summary>
        private static string ResolveLabel(string folder, string label)
        {
            const string StringReference = "@string/";
            if (!label.StartsWith(StringReference))
            {
                return label;
            }
            string name = label.Substring(StringReference.Length);
            return XDocument.Load(Path.Combine(folder, "Resources", "values", "strings.xml")).Root
                .Elements("string")
                .Single(element => (string)element.Attribute("name") == name)
                .Value;
        }
    }
}
