/*
 * Formats exceptions as text: the message plus the stack trace when one is present, and one such
 * block per inner exception for aggregates.
 */
using System;
using System.Linq;

namespace Deployment.Repository.Internal;

internal static class ExceptionExtensions
{
    public static string CombineMessageAndStackTrace(this Exception ex)
    {
        if (!string.IsNullOrEmpty(ex.StackTrace))
        {
            return ex.Message + "\nStackTrace:\n" + ex.StackTrace;
        }
        else
        {
            return ex.Message;
        }
    }

    public static string GetDetailedMessage(this Exception ex)
    {
        if (ex is AggregateException aex)
        {
            // Only the direct inner exceptions are expanded, joined by newlines; the aggregate's
            // own message is not included.
            return string.Join("\n", aex.InnerExceptions.Select(innerEx => innerEx.CombineMessageAndStackTrace()));
        }
        else
        {
            return ex.CombineMessageAndStackTrace();
        }
    }
}
