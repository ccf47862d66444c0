using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface is an enhancement of the interface <see cref="IOnlineApplication">IOnlineApplication</see>
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication22 : IOnlineApplication21
	{
        /// <summary>
        /// Obtains the begin address of a memory area on the controller
        /// </summary>
        /// <param name="pointerSize">The size of the required address representation. (2, 4, ...)</param>
        /// <param name="areaIndex">Index within the applicable memory area table. This is NOT to be confused with the area type.</param>
        /// <returns>Begin address of the memory area</returns>
        ulong GetAreaStartAddress(int pointerSize, int areaIndex);

        /// <summary>
        /// Reads a block of memory from the current controller application.
        /// </summary>
        /// <param name="offset">The offset for the destination address within the memory area</param>
        /// <param name="size">The number of bytes to read, clipped to area size</param>
        /// <param name="sizeRead">The number of bytes actually read from the controller</param>
        /// <returns>Data block read from controller</returns>
        byte[] ReadFromArea(int pointerSize, int areaIndex, int offset, int size, out int sizeRead);

        /// <summary>
        /// Enhanced version to Set a breakpoint.
        /// </summary>
        void SetConditionalBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount, bool bExecutionpoint, IExpression condition, string stCodeToExecute, string stLogMessageFormat);
	}
}
