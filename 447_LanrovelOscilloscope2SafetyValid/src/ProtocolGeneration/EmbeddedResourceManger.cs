/*
 * Finds resources embedded in the running assembly by the end of their manifest name and returns
 * an open stream, or null when no name matches. Images are searched under a fixed folder prefix.
 * Word templates are searched under the current UI language code, so "Protocol.docx" under a
 * German UI must match a name ending in "de.Protocol.docx".
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Lanrovel.Oscilloscope2.SafetyValidation.ProtocolGeneration
{
    public class EmbeddedResourceManger
    {
        public static Stream GetImageStream(string imageName)
        {
            return GetResourceStream("ProtocolGeneration.Images." + imageName);
        }

        public static Stream GetWordTemplateBasedOnUiCulture(string fileNameWithExtension)
        {
            return GetResourceStream(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName + "." + fileNameWithExtension);
        }

        private static Stream GetResourceStream(string resourceName)
        {
            {
                var assembly = Assembly.GetExecutingAssembly();
                // Matching is by suffix, so when several resources share the suffix the first name
                // in the manifest list wins.
                var imageResourceName = assembly.GetManifestResourceNames().FirstOrDefault(str => str.EndsWith(resourceName));

                if (string.IsNullOrEmpty(imageResourceName))
                {
                    return null;
                }

                return assembly.GetManifestResourceStream(imageResourceName);
            }
        }
    }
}
