using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// GenerateSetterAttribute is used to request generation of setters for visu element interfaces.
    /// </summary>
	[AttributeUsage(AttributeTargets.Interface | AttributeTargets.Method, Inherited=false)]
    [ReleasedClass]
	public class GenerateSetterAttribute : Attribute
    {
        private string[] _stComponents;

        /// <param name="stGvlVariableName">The GVL variable, i.e. the refreshed buffer</param>
        public GenerateSetterAttribute(string stGvlVariableName)
        {
            // A single string binds to this overload rather than the params one, and both give a
            // one-element array.
            _stComponents = new string[] { stGvlVariableName };
        }

        /// <summary>
        /// Create a component setter
        /// </summary>
        /// <param name="stComponents"> The full qualified component names: If the setter
        /// should set a substructure, the component name should be "MyStructure.MyVariable".
        /// Otherwise do not use the structure name for the component like "MyVariable".
        /// This is used to decide, whether to generate an array setter or a variable setter
        /// and to decide the determination of the variables offset </param>
        public GenerateSetterAttribute(params string[] stComponents)
        {
            // With no arguments this is an empty array, and GvlVariableName then throws
            // IndexOutOfRangeException.
            _stComponents = stComponents;
        }

		public string[] Components
		{
			get
			{
				return _stComponents;
			}
		}

		/// <summary>
		/// The GVL variable is always taken as the first component, whichever constructor was used.
		/// </summary>
		public string GvlVariableName
		{
			get
			{
				return _stComponents[0];
			}
		}

		/// <summary>
		/// Attribute name without the "Attribute" suffix, for matching by short name.
		/// </summary>
		public static string ShortName
		{
			get { return "GenerateSetter"; }
		}
	}
}
