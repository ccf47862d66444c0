/*
 * Interface-level attribute naming a library and the version from which the marked interface is
 * supported.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Interface, Inherited=false)]
    [ReleasedClass]
	public class GlobalContextExtensionInterfaceAttribute :  Attribute
    {
        private string _stLibraryName;
        private Version _supportedSinceVersion;

        public GlobalContextExtensionInterfaceAttribute()
            : this(string.Empty, "0.0.0.0")
        {
        }

        public GlobalContextExtensionInterfaceAttribute(string stLibraryName, string stSupportedSinceVersion)
        {
            _stLibraryName = stLibraryName;
            // Version parsing throws on text that is not two to four dot-separated non-negative
            // integers, which surfaces when the attribute is read through reflection.
            _supportedSinceVersion = new Version(stSupportedSinceVersion);
        }

        public string LibraryName
        {
            get 
            {
                return _stLibraryName;
            }
        }

        public Version SupportedSinceVersion
        {
            get
            {
                return _supportedSinceVersion;
            }
        }
    }
}
