/*
 * Collects package tags from semicolon-separated text, keeping only entries made entirely of ASCII
 * letters and digits.
 */
using System.Text.RegularExpressions;

namespace Deployment.Repository.Package;

public static class PackageTags
{
    private static readonly Regex s_letterOrDigitRegex = new Regex("^[A-Za-z0-9]+$", RegexOptions.Compiled);

    public static ICollection<string> GetAllValidTags(Stream stream)
    {
        var list = new List<string>();
        // Every line is processed, and disposing the reader also disposes the caller's stream.
        using(var reader = new StreamReader(stream))
        {
            while (true)
            {
                string? line = reader.ReadLine();
                if (line is null)
                    break;
                AddAllValidTags(list, line);
            }
        }
        return list;
    }

    public static void AddAllValidTags(List<string> list, string text)
    {
        if (list is null) throw new ArgumentNullException(nameof(list));

        // Example: " a; b-c ;;Dx9" splits into a, b-c and Dx9 after trimming and dropping empty
        // entries; b-c fails the check, so only a and Dx9 are appended. Duplicates are kept.
        var items = text.Split(';', StringSplitOptions.RemoveEmptyEntries|StringSplitOptions.TrimEntries);
        list.AddRange(items.Where(p=> IsValidTag(p)));
    }

    private static bool IsValidTag(string tag)
    {
        return s_letterOrDigitRegex.Match(tag).Success;
    }
}
