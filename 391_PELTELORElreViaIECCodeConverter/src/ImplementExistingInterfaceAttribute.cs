/*
 * Interface-level attribute naming an implementor and the version from which it is supported,
 * parsed into a Version.
 */
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
	[AttributeUsage(AttributeTargets.Interface, Inherited=false)]
	[ReleasedClass]
	public class ImplementExistingInterfaceAttribute : Attribute
	{
        public ImplementExistingInterfaceAttribute(string stImplementor, string stSupportedSinceVersion)
		{
			_stImplementor = stImplementor;
            // Throws during attribute construction when the text is not a valid version string.
            _supportedSinceVersion = new Version(stSupportedSinceVersion);
        }

        /// <summary>
        /// Chains to the two-argument constructor with a fixed version text, so omitting the
        /// version still yields a parsed Version rather than null.
        /// </summary>
        public ImplementExistingInterfaceAttribute(string stImplementor)
            : this(stImplementor, "3.3.2.0")
        {
        }

		private string _stImplementor;

		public string Implementor
		{
			get
			{
				return _stImplementor;
			}
		}

        private Version _supportedSinceVersion;

        public Version SupportedSinceVersion
        {
            get 
            { 
                return _supportedSinceVersion; 
            }
        }

        public static string ShortName
        {
            get { return "ImplementExistingInterface"; }
        }
	}
}
