using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// GenerateGetterAttribute is used to request generation of getters for visu element interfaces.
    /// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Interface, Inherited=false)]
    [ReleasedClass]
	public class GenerateGetterAttribute : Attribute
    {
        private string[] _stComponents;

        /// <param name="stGvlVariableName">The GVL variable, i.e. the refreshed buffer</param>
        public GenerateGetterAttribute(string stGvlVariableName)
        {
            // A single string binds to this overload rather than the params one.
            _stComponents = new string[1];
            _stComponents[0] = stGvlVariableName;
        }

        public GenerateGetterAttribute(params string[] stComponents)
        {
            // With no arguments this is an empty array, and GvlVariableName then throws
            // IndexOutOfRangeException.
            _stComponents = stComponents;
        }

		/// <summary>
		/// The GVL variable is always taken as the first component.
		/// </summary>
		public string GvlVariableName
		{
			get
			{
				return _stComponents[0];
			}
		}

		public string[] Components
		{
			get
			{
				return _stComponents;
			}
		}

        /// <summary>
        /// Attribute name without the "Attribute" suffix, for matching by short name.
        /// </summary>
        public static string ShortName
        {
            get { return "GenerateGetter"; }
        }

	}
}
