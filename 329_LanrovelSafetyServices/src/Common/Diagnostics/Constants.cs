namespace Lanrovel.Safety.Common.Diagnostics
{
    /// <summary>
    /// Named numbers the safety parts use in place of literals.
    /// </summary>
    public static class Constants
    {
        public const int Four = 4;
    }
}
