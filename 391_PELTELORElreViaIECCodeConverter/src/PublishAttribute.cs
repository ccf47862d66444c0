using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.IECCodeConverter
{
    /// <summary>
    /// PublishAttribute is used to mark functions of the static code as reachable from the outside.
    /// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited=false)]
    [ReleasedClass]
	public class PublishAttribute : System.Attribute
	{
		/// <summary>
		/// The published name is stored separately from the method's own name, so the two may
		/// differ.
		/// </summary>
		public PublishAttribute(string stFunctionName)
		{
			_stFunctionName = stFunctionName;
		}

		private string _stFunctionName;

		public string FunctionName
		{
			get
			{
				return _stFunctionName;
			}
		}

        /// <summary>
        /// Attribute name without the "Attribute" suffix, for matching by short name.
        /// </summary>
        public static string ShortName
        {
            get { return "Publish"; }
        }
    }
}
