using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Describes the requirements-listing for a native element</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface INativeElementDescription
	{
		/// <summary>Returns the quantity of methods for initialising the native element</summary>
		/// <value>Number of methods</value>
		Int32 InitMethodsCount { get; }

		/// <summary>Returns the quantity of methods for updating the native element</summary>
		/// <value>Number of methods</value>
		Int32 UpdateMethodsCount { get; }

		/// <summary>Enumerates the descriptions for the init methods</summary>
		IEnumerable<INativeElementMethod> InitMethods { get; }

		/// <summary>Enumerates the descriptions for the update methods</summary>
		IEnumerable<INativeElementMethod> UpdateMethods { get; }
	}
}
