using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditor
{
	#region *** delegates ***
	/// <summary>
	/// Delegate 
	/// </summary>
	[ReleasedDelegate]
	public delegate bool HideParameterDelegate(int nParameterId, string[] componentPath);
  #endregion *** delegates
}
