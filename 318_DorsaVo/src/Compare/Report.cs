/*
 * Declares a callback that takes a format string plus any arguments.
 */
namespace DorsaVo.Compare
{
    public delegate void Report(string format, params object[] args);
}
