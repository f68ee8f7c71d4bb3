using System.IO;
using System.Reflection;
using Xamarin.Forms;

namespace Daltelor.MCore.Helpers
{
    public class ResourceHelper
    {
        /// <summary>
        /// Returns null when the key is missing or the resource is not of type T.
        /// </summary>
        public static T Get<T>(string resourceName) where T : class
        {
            if (Application.Current.Resources.TryGetValue(resourceName, out var resource))
            {
                return resource as T;
            }
            return null;
        }

        public static Stream GetEmbeddedResource(System.Type assemblyType, string filepath)
        {
            // The resource name is the assembly's name and a dot, followed by the path, as given. If no such resource
            // exists, the stream is null and the reader below throws.
            var assembly = assemblyType.GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream(assembly.GetName().Name + "." + filepath);
        }

        public static string GetEmbeddedResourceToString(System.Type assemblyType, string filepath)
        {
            Stream stream = GetEmbeddedResource(assemblyType, filepath);
            string text;

            using (var reader = new System.IO.StreamReader(stream))
            {
                text = reader.ReadToEnd();
            }
            return text;
        }
    }
}
