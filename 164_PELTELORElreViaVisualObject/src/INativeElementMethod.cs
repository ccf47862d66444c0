using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>Description of a method</summary>
	[ReleasedInterface("VisualObject", null, null)]
	public interface INativeElementMethod
	{
		/// <summary>Gets the name of a method</summary>
		/// <value>Method name</value>
		String Name { get; }

		/// <summary>Enumerates the parameters</summary>
		IEnumerable<String> Parameters { get; }

		/// <summary>Gets the flag if the method needs instance specific lazy variables</summary>
		Boolean UsingInstanceLazies { get; }
	}
}
