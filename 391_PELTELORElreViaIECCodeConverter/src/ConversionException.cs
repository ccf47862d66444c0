/*
 * Exception raised for conversion failures, built either without a message or with a plain message
 * text.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    [ReleasedClass]
    public class ConversionException : System.Exception 
    {
        public ConversionException()
        {
        }

        public ConversionException(string stMessage)
            : base(stMessage)
        {
        }
    }
}
