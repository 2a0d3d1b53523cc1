// Stand-in for WPFLocalizeExtension's LocExtension (the package is not served here): looks a key up
// in the calling assembly's string resources. It needs no WPF type, so its callers run without WPF.
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace WPFLocalizeExtension.Extensions
{
    public static class LocExtension
    {
        /// <summary>
        /// The value of key in the calling assembly's resources for culture (null: the current UI
        /// culture); default(T) where no resource holds it. target is not used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetLocalizedValue<T>(string key, CultureInfo culture, object target)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            foreach (string name in assembly.GetManifestResourceNames())
            {
                if (!name.EndsWith(".resources") || name.EndsWith(".g.resources"))
                    continue;
                ResourceManager resources = new ResourceManager(name.Substring(0, name.Length - ".resources".Length), assembly);
                if (resources.GetObject(key, culture ?? CultureInfo.CurrentUICulture) is T value)
                    return value;
            }
            return default(T);
        }
    }
}
