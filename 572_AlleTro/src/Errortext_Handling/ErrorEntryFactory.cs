/*
 * Creates a new, empty error entry whose concrete type matches the given template.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace AlleTro.Errortext_Handling
{
    public static class ErrorEntryFactory
    {

        public static IErrorEntry Create(Template template)
        {
            switch (template)
            {
                case Template.MM:
                    return new ErrorEntry_MM();
                case Template.PACK:
                    return new ErrorEntry_PACKML();
                case Template.FAST:
                    return new ErrorEntry_FAST();
                // Any template other than MM, PACK or FAST yields null, so callers must check the
                // result.
                default:
                    return null;
            }
        }
    }
}
