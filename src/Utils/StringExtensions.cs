namespace peldador.Utils
{
    public static class StringExtensions
    {
        private const string RESOURCES_FOLDER = "Resources/";

        /// <summary>
        /// Turns a file path into the path Resources.Load expects: forward slashes, relative to
        /// the Resources folder and without the file extension. For example
        /// "Assets/Resources/Locale\English.asset" and "Locale\English" both give
        /// "Locale/English".
        /// </summary>
        public static string ToResourcesFilePath(this string path)
        {
            string resourcesPath = path.Replace('\\', '/');

            int resourcesIndex = resourcesPath.LastIndexOf(RESOURCES_FOLDER, System.StringComparison.Ordinal);
            while (resourcesIndex > 0 && resourcesPath[resourcesIndex - 1] != '/')
            {
                resourcesIndex = resourcesPath.LastIndexOf(RESOURCES_FOLDER, resourcesIndex - 1, System.StringComparison.Ordinal);
            }
            if (resourcesIndex >= 0)
            {
                resourcesPath = resourcesPath.Substring(resourcesIndex + RESOURCES_FOLDER.Length);
            }

            int extensionIndex = resourcesPath.LastIndexOf('.');
            if (extensionIndex > resourcesPath.LastIndexOf('/'))
            {
                resourcesPath = resourcesPath.Substring(0, extensionIndex);
            }

            return resourcesPath;
        }

        /// <summary>
        /// Adds the extension ("mat" or ".mat") unless the path already ends with it; for example
        /// "Materials/Water" and "Materials/Water.mat" both give "Materials/Water.mat".
        /// </summary>
        public static string WithExtension(this string path, string extension)
        {
            string dottedExtension = extension.StartsWith(".", System.StringComparison.Ordinal) ? extension : "." + extension;
            if (path.EndsWith(dottedExtension, System.StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }
            return path + dottedExtension;
        }
    }
}
