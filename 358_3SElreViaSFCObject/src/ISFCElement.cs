using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// SFC element
	/// </summary>
	/// <remarks>
	/// This interface is the base for all elements in SFC. Each SFC elemnts has some common tools
	/// to work with SFC, that are provided in this interface.
	/// </remarks>
	[ReleasedInterface()]
	public interface ISFCElement : ISFCItem, ISFCAttributeContainer
	{
		/// <summary>
		/// Attribute of SFCStepName
		/// </summary>
		ISFCAttribute Name { get; }
		
		/// <summary>
		/// Attribute of SFCComment
		/// </summary>
		/// <remarks>
		/// Try use instead comment != null
		/// </remarks>
		ISFCAttribute Comment { get; }

		/// <summary>
		/// Attribute of SFCDiagnosisDetection
		/// </summary>
		/// <remarks>
		/// Try use instead exclude != null
		/// </remarks>
		ISFCAttribute Exclude{get;}

		/// <summary>
		/// Attribute for SFCSymbol
		/// </summary>
		/// <remarks>
		/// Try use instant symbol != null
		/// </remarks>
		ISFCAttribute Symbol{get;}
		
		/// <summary>
		/// Visitor pattern implementation
		/// </summary>
		/// <param name="sfcvisitor">the visitor</param>
		void Accept(ISFCElementVisitor sfcvisitor);		

		/// <summary>
		/// Returns the name for a variable representing this ISFCElement if required. Otherwise string.empty.
		/// </summary>
		String VariableName {get;}

		/// <summary>
		/// Returns the variable type for a variable representing this ISFCElement ("INT", "BOOL", or e.g. "StdLib.CTU"
		/// </summary>
		/// <param name="stNamespace">Namespace for this variable, in which the type should be written in its short form if possible (optional).</param>
		String GetVariableType(String stNamespace);
	}	//ISFCElement

	/// <summary>
	/// SFC element interface revision 2
	/// </summary>
	/// <remarks>	This interface  adds ISFCSymbol InputAssistance functions </remarks>
	[ReleasedInterface()]
	public interface ISFCElement2 : ISFCElement
	{
		/// <summary>
		/// Gets the input assistant categories for this element.
		/// </summary>
		/// <param name="item">The primary item to which this element is attached, e.g. transition.Name for the transition content assist categories.</param>
		IInputAssistantCategory[] GetInputAssistantCategories(ISFCItem item);
	} //ISFCElement2
}	//namespace
