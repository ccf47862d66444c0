/*
 * Settings with no required keys; Set accepts and ignores any value.
 */
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging.Logger;

public class EmptyLoggerSettings : ILoggerSettings
{
    public string[] RequiredKeys => new string[0];
    public void Set (string key, object value) { }
}
