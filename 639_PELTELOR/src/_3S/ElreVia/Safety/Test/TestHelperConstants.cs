namespace _3S.ElreVia.Safety.Test
{
    /// <summary>
    /// Constants used by test helpers
    /// </summary>
    [ConditionalActivateMessages( "AP.Safety" )]
    internal static class TestHelperConstants
    {
        /// <summary>
        /// The value two
        /// </summary>
        public const long TWO = 2;
    }
}
