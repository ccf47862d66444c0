using System;
using PELTELOR.ElreVia.Core.Compiler;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Platform;
using PELTELOR.ElreVia.Core.Components;

using _3S.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// <para>Factory provider for device objects</para>
	/// </summary>
	[ReleasedInterface]
	public interface IDeviceObjectEmbeddedDiffViewerFactory
	{
		/// <summary>
		/// <para>Gets a value indicating how suitable this viewer is</para>
		/// <para>2: used specific
		/// 1: suitable</para>
		/// <para>0: not suitable</para>
		/// <para>-1 - -4 disabled. Will count as -2 when comparing.</para>
		/// </summary>
		/// <param name="nLeftProjectHandle">The project handle of the left object</param>
		/// <param name="leftObjectGuid">The guid of the left object</param>
		/// <param name="nRightProjectHandle">The project handle of the right object</param>
		/// <param name="rightObjectGuid">The guid of the right object</param>
		/// <returns>A matching value</returns>
		int GetMatch(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid);

		/// <summary>
		/// <para>Creates a graphical diff tool for the two objects specified</para>
		/// </summary>
		/// <param name="nLeftProjectHandle">The project handle of the left object</param>
		/// <param name="leftObjectGuid">The guid of the left object</param>
		/// <param name="nRightProjectHandle">The project handle of the right object</param>
		/// <param name="rightObjectGuid">The guid of the right object</param>
		/// <param name="bIgnoreWhitespace">Indicating if white spaces should be ignored</param>
		/// <param name="bIgnoreComments">Indicating if comments should be ignored</param>
		/// <param name="bIgnoreProperties">Indicating if properties should be ignored</param>
		/// <param name="stLeftLabel">The name of the left label</param>
		/// <param name="stRightLabel">The name of the right label</param>
		/// <returns>A diff viewer or null if no suitable is found</returns>
		IEmbeddedDiffViewer Create(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid,
								   bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel);

	}
}
