using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <exclude/>
	/// <summary>
	/// Provides methods to retrieve further supported features of
	/// Components that have a registered target.
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IAvailableTargetConstraintsProvider6
		:IAvailableTargetConstraintsProvider5
		,IAvailableTargetConstraintsProvider4
		,IAvailableTargetConstraintsProvider3
		,IAvailableTargetConstraintsProvider2
		,IAvailableTargetConstraintsProvider
		,IAvailableTargetProvider
	{
		///<exclude />
		IEnumerable<string> NativelySupportedImageFormats 
		{
			// Split into native formats and all supported formats, replacing the single
			// TargetImageFormats string.
			get;
		}
		
		///<exclude />
		IEnumerable<string> AllSupportedImageFormats 
		{
			get;
		}
	}
}
