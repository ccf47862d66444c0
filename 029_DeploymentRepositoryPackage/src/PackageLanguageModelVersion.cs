/*
 * Parses the first line of a stream as a semantic version, returning null for an empty stream or
 * an unparsable line instead of failing.
 */
using Deployment.Repository.Versioning;

namespace Deployment.Repository.Package;

public static class PackageLanguageModelVersion
{
    public static SemanticVersion? GetLanguageModelVersion(Stream stream)
    {
        // Disposing the reader also disposes the caller's stream.
        using (var reader = new StreamReader(stream))
        {
            var line = reader.ReadLine();
            if (line == null)
                return null;

            try
            {
                return new SemanticVersion(line);
            }
            catch
            {
                // Invalid language model version, but don't fail here
            }

            return null;
        }
    }
}
