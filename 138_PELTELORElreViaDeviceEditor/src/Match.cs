/*
 * Holds the integer match levels that editor factories return from GetMatch; the abstract class
 * contains only constants.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Reflection;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DataBuffer;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.DeviceEditor
{
	/// <summary>
	/// Match values returned by the editor factories.
	/// </summary>
	[ReleasedClass]
	public abstract class Match
	{
    /// <summary>
    /// Ordered -1 &lt; 0 &lt; 100 &lt; 200 &lt; 1000, so two GetMatch results can be ranked by
    /// plain integer comparison.
    /// </summary>
    public const int None    = -1;
		public const int Generic = 0;
		public const int Type    = 100;
		public const int Device  = 200;
    public const int FullMatch  = 1000;
	}
}
