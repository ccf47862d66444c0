// Written from its caller in the visual editor (661's compound editor): the exclusive or of two conditions.
namespace PELTELOR.ElreVia.Utilities
{
    public static partial class Fun
    {
        /// <summary>True where exactly one of the two conditions holds.</summary>
        public static bool XorP(bool b1, bool b2)
        {
            return b1 != b2;
        }
    }
}
