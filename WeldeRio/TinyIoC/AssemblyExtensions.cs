namespace WeldeRio.TinyIoC
{
    using System;
    using System.Reflection;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Extension methods for the Assembly class.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// This function works around .GetTypes() throwing ReflectionTypeLoadException.
        /// </summary>
        /// <returns>An enumerable containing the types within the assembly which could be loaded.</returns>
        public static Type[] SafeGetTypes(this Assembly assembly)
        {
            // Assemblies that cannot list their types yield an empty array instead of an
            // exception.
            try
            {
                return assembly.GetTypes();
            }
            catch (FileNotFoundException) { return new Type[] { }; }
            catch (NotSupportedException) { return new Type[] { }; }
            catch (ReflectionTypeLoadException ex)
            {
                // Types holds null for each type that failed to load; only the loaded ones are
                // kept.
                return ex.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
