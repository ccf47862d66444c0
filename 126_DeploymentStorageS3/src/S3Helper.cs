/*
 * Derives a queue name from a bucket name by replacing disallowed characters with hyphens,
 * collapsing repeated hyphens and adding an "s3-" prefix.
 */
using System.Text.RegularExpressions;

namespace Deployment.Storage.S3;

public static class S3Helper
{
    public static string CreateQueueNameFromBucket(string bucket)
    {
        string replaced = s_queueReplaceRegex.Replace(bucket, "-");

        // For example, "my..bucket" becomes "my--bucket", then "my-bucket", and is returned as
        // "s3-my-bucket".
        replaced = s_queueOneHyphenRegex.Replace(replaced, "-");

        return "s3-" + replaced;
    }

    private static readonly Regex s_queueReplaceRegex = new("[^a-zA-Z0-9-_]");
    private static readonly Regex s_queueOneHyphenRegex = new("-+");
}
