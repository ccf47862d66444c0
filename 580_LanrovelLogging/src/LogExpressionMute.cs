/*
 * Null-object expression: every builder method returns this same instance without touching any
 * state, so a muted chain can keep calling methods and its Write does nothing. Log and NoLog each
 * hand out one shared static instance, which works because it holds no state.
 */
using System;
using Lanrovel.Logging.Contracts;

namespace Lanrovel.Logging;

public class LogExpressionMute : ILogExpression
{
    /// <summary>
    /// Callers can read this to tell a muted chain from a live one.
    /// </summary>
    public bool IsMute => true;
    public ILogExpression Category (int content) { return this; }
    public ILogExpression Content (int content) { return this; }
    public ILogExpression DeferredLevel (LogLevel level) { return this; }
    public ILogExpression Error (Exception e) { return this; }
    public ILogExpression FlushAllDetailsWhen (bool condition) { return this; }
    public ILogExpression If (bool condition) { return this; }
    public ILogExpression If (Func<bool> match) { return this; }
    public ILogExpression IsDetail (bool value) { return this; }
    public ILogExpression Key (string key) { return this; }
    public ILogExpression Level (LogLevel level) { return this; }
    public ILogExpression Scope (int scope) { return this; }
    public ILogExpression Set (string key, object value) { return this; }
    public ILogExpression Source (object source) { return this; }
    public ILogExpression StartSpan () { return this; }
    public ILogExpression Text (Func<string> msg) { return this; }
    public ILogExpression Text (string msg, params object[] p) { return this; }
    public void Write () { }
}
