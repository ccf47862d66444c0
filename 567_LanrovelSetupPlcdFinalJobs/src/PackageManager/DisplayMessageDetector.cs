/*
 * Extracts the trimmed text between the first two "-----" markers and reports whether it should be
 * shown as a message.
 */
using System;

namespace Lanrovel.Setup.Plcd.FinalJobs.PackageManager;

public class DisplayMessageDetector
{
    private const string Exclude = ".package";
    private const string Limiter = "-----";

    public bool TryExtractMessage(string text, out string message)
    {
        message = "";
        if (string.IsNullOrEmpty(text))
            return false;

        var firstIndex = text.IndexOf(Limiter, StringComparison.Ordinal);
        if (firstIndex < 0)
            return false;

        var startIndex = firstIndex + Limiter.Length;
        var secondIndex = text.IndexOf(Limiter, startIndex, StringComparison.Ordinal);

        // IndexOf gives -1 when no second marker follows, which fails this check.
        if (secondIndex < startIndex)
            return false;

        var num = secondIndex - startIndex;
        message = text.Substring(startIndex, num).Trim();

        // Text containing ".package" stays in message but returns false.
        return !message.Contains(Exclude);
    }
}
