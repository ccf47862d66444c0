/*
 * Writes each row's text to the console in a color chosen by its level: Verbose dark gray, Info
 * gray, Warning yellow, Error red. Async is not supported, so LoggerBase calls RunWrite directly
 * on the writing thread.
 */
using System;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Logger;

public class ConsoleLogger : LoggerBase
{
    private readonly object lockObj = new();

    protected override bool IsAsyncSupported => false;

    public override ILoggerSettings Settings => new EmptyLoggerSettings();

    protected override void RunWrite (LogRow row, IMetaInfoTable metaInfoTable)
    {
        ConsoleColor color;

        switch (row.Level)
        {
            case LogLevel.Verbose:
                color = ConsoleColor.DarkGray;
                break;

            case LogLevel.Info:
                color = ConsoleColor.Gray;
                break;

            case LogLevel.Warning:
                color = ConsoleColor.Yellow;
                break;

            case LogLevel.Error:
                color = ConsoleColor.Red;
                break;

            default:
                // A level outside Verbose to Error throws here, on the writing thread.
                throw new ArgumentOutOfRangeException();
        }

        // The lock keeps the color change, write and reset together, so concurrent rows do not
        // take each other's color.
        lock (lockObj)
        {
            Console.ForegroundColor = color;
            Console.WriteLine(row.Text);
            Console.ResetColor();
        }
    }
}
