/*
 * Declares the contracts the visualization code uses to reach an IEC application and gather
 * visualization data. They cover typed system-time setters, text-list lookup, type-node assignment
 * collection, update assignments, variable preprocessing, and global-context getters, setters and
 * published IEC functions. Many interfaces grow by inheritance, each numbered successor adding
 * members, so implementing a later one means implementing every earlier member too. The factory,
 * function-block and proxy methods all take an IGlobalContext as their last parameter. Several
 * overloads are marked obsolete but stay part of the contract, and their attribute names the
 * overload that supersedes them.
 */
using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.IECCodeConverter;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.OnlineExpressionInterpreter;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated
{
	/// <summary>
	/// Access to implementation of SysTimeRtc.ISysTimeDate4 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface SysTimeRtc.ISysTimeDate4.
	/// </summary>
	[ImplementExistingInterface( "SysTimeRtc.RTS_SYSTIMEDATE" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.SysTimeRtc_ISysTimeDate4 )]
	[GenerateGetter( new string[ 7 ] { "wYear", "wMonth", "wDay", "wHour", "wMinute", "wSecond", "wMilliseconds" } )]
	[GenerateSetter( new string[ 9 ] { "wYear", "wMonth", "wDay", "wHour", "wMinute", "wSecond", "wMilliseconds", "wDayOfWeek", "wYday" } )]
	[ReleasedInterface]
	public interface ISysTimeDate4 : PELTELOR.ElreVia.VisuGenerated.ISysTimeDate3
	{
		// GenerateSetter lists wDayOfWeek and wYday but GenerateGetter does not, so these two
		// fields get setters here and no matching getters.
		void Set_wdayofweek( int wdayofweek );
		// Takes an int like the other field setters; nothing in the interface limits the range of
		// the day-of-year value.
		void Set_wyday( int wyday );
	}

	/// <summary>
	/// RegisterIdentifiers is given false here, while the IEC-access interfaces further down pass a
	/// RegisterIdentifiersOrdinal value.
	/// </summary>
	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITextListObjectOrContainer
	{
		/// <summary>
		/// Holds a text list object and a text list container side by side. Both are read-write,
		/// and the interface requires neither to be set, so consumers must handle either one being
		/// null.
		/// </summary>
		PELTELOR.ElreVia.TextList.ITextListObject TextListObject
		{
			get;
			set;
		}

		/// <summary>
		/// Settable independently of TextListObject; nothing here ties the two properties together.
		/// </summary>
		PELTELOR.ElreVia.TextList.ITextListObjectContainer TextListObjectContainer
		{
			get;
			set;
		}
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITextlistCollector
	{
		/// <summary>
		/// The int argument is the only input to this lookup. ITextlistCollector2 adds an overload
		/// with an application Guid, and any implementer of the derived interface must supply both.
		/// </summary>
		PELTELOR.ElreVia.TextList.ITextListObject[] GetTextlistsInSearchOrder ( int iSearchingProject );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITextlistCollector2 : PELTELOR.ElreVia.VisuGenerated.ITextlistCollector
	{
		/// <summary>
		/// Same name and first parameter as the base method. The extra Guid lets callers that know
		/// the application narrow the lookup, while the base overload stays available.
		/// </summary>
		PELTELOR.ElreVia.TextList.ITextListObject[] GetTextlistsInSearchOrder ( int iSearchingProject, System.Guid appGuid );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITextlistCollector3 : PELTELOR.ElreVia.VisuGenerated.ITextlistCollector2
	{
		/// <summary>
		/// Unlike the two earlier overloads, returns ITextListObjectOrContainer entries rather than
		/// bare text list objects, so containers can appear in the ordered result.
		/// </summary>
		ITextListObjectOrContainer[] GetTextListObjectsAndContainersInSearchOrder ( int iSearchingProject, System.Guid appGuid );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector
	{
		/// <summary>
		/// Both overloads of this base interface return two arrays through out parameters:
		/// initialization assignments and IUpdateAssignment entries, which add suspend and resume
		/// of monitoring. C# requires an implementation to assign both before returning normally.
		/// </summary>
		void CollectAssignments ( PELTELOR.ElreVia.VisualElem.ITypeNode parentNode, int iTopLevelPosition, out PELTELOR.ElreVia.VisuGenerated.IAssignment[] initializeAssignments, out PELTELOR.ElreVia.VisuGenerated.IUpdateAssignment[] updateAssignments );
		/// <summary>
		/// Same out-parameter contract as the previous overload, but it starts from a whole
		/// ITypeNodeTree instead of a single parent ITypeNode.
		/// </summary>
		void CollectAssignments ( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition, out PELTELOR.ElreVia.VisuGenerated.IAssignment[] initializeAssignments, out PELTELOR.ElreVia.VisuGenerated.IUpdateAssignment[] updateAssignments );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector2 : PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector
	{
		/// <summary>
		/// Supplies the collaborators a collector works with: creation arguments, search
		/// algorithms, the visualization and three processor delegates. ITypeNodeCollector6 adds an
		/// overload that also takes an EvaluationType, and any implementer of that interface must
		/// keep this one as well.
		/// </summary>
		void Initialize ( VisuGenerated.IVisualisationFactoryCreateArguments createArguments, PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, VisuGenerated.IVisualisationIEC visualisationIec, VisuGenerated.IDynamicArrayProcessorDelegate dynamicArrayProcessorDelegate, VisuGenerated.IVisualizationNodeProcessorDelegate visualizationNodeProcessorDelegate, VisuGenerated.IComplexElementCallProcessorDelegate complexElementCallProcessorDelegate );
		/// <summary>
		/// Still part of the contract, so every implementer must provide it. The attribute directs
		/// callers to the ITypeNodeCollector3 overload that also receives the visualization and the
		/// visual object.
		/// </summary>
		[Obsolete( "No longer used. Replaced by ITypeNodeCollector3.CollectAssignments(IVisualisationElement, IVisualisationIEC, IVisualObject)" )]
		VisuGenerated.IAssignmentsBundle CollectAssignments ( VisuGenerated.IVisualisationElement visualisationElement );
		/// <summary>
		/// Takes the same first two parameters as the out-parameter overload in ITypeNodeCollector
		/// but returns a single assignment array, without splitting initialization and update
		/// assignments.
		/// </summary>
		VisuGenerated.IAssignment[] CollectAssignments ( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector3 : PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector2
	{
		/// <summary>
		/// Replaces the obsolete single-argument overload and returns the same IAssignmentsBundle
		/// type. It also receives the visualization and the visual object.
		/// </summary>
		VisuGenerated.IAssignmentsBundle CollectAssignments ( VisuGenerated.IVisualisationElement visualisationElement, VisuGenerated.IVisualisationIEC visualisation, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject );
		/// <summary>
		/// Extends the ITypeNodeCollector out-parameter overload with a web visualization XML
		/// generator as the last argument. The initialization and update split stays the same.
		/// </summary>
		void CollectAssignments ( PELTELOR.ElreVia.VisualElem.ITypeNodeTree typeNodeTree, int iTopLevelPosition, out PELTELOR.ElreVia.VisuGenerated.IAssignment[] initializeAssignments, out PELTELOR.ElreVia.VisuGenerated.IUpdateAssignment[] updateAssignments, PELTELOR.ElreVia.VisualElem.IWebVisualizationXmlGenerator2 webVisualizationXmlGenerator );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector4 : PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector3
	{
		/// <summary>
		/// Adds a string-keyed dictionary of all visualization elements to the ITypeNodeCollector3
		/// overload, so an implementation collecting for one element can look up others in it.
		/// </summary>
		VisuGenerated.IAssignmentsBundle CollectAssignments ( VisuGenerated.IVisualisationElement visualisationElement, VisuGenerated.IVisualisationIEC visualisation, PELTELOR.ElreVia.VisualObject.IVisualObject visualObject, Dictionary< string, VisuGenerated.IVisualElementIEC > htAllVisualisationElements );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector5 : PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector4
	{
		/// <summary>
		/// The interface puts no order on BeforeProcessing and AfterProcessing relative to the
		/// collect calls. Callers and implementers must agree on when each runs for a given
		/// visualization.
		/// </summary>
		void BeforeProcessing ( VisuGenerated.IVisualisationIEC visualisation );
		/// <summary>
		/// Takes the same visualization argument as BeforeProcessing and returns nothing.
		/// </summary>
		void AfterProcessing ( VisuGenerated.IVisualisationIEC visualisation );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodeCollector6 : PELTELOR.ElreVia.VisuGenerated.ITypeNodeCollector5
	{
		/// <summary>
		/// Uses the ITypeNodeCollector2 Initialize parameter list with an EvaluationType appended.
		/// Both overloads remain on any ITypeNodeCollector6 implementation.
		/// </summary>
		void Initialize ( VisuGenerated.IVisualisationFactoryCreateArguments createArguments, PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, VisuGenerated.IVisualisationIEC visualisationIec, VisuGenerated.IDynamicArrayProcessorDelegate dynamicArrayProcessorDelegate, VisuGenerated.IVisualizationNodeProcessorDelegate visualizationNodeProcessorDelegate, VisuGenerated.IComplexElementCallProcessorDelegate complexElementCallProcessorDelegate, VisuGenerated.EvaluationType evaluationType );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface ITypeNodePathComponent
	{
		/// <summary>
		/// Both members are get-only, so consumers can read a path component through this interface
		/// but cannot change it.
		/// </summary>
		string Path
		{
			get;
		}

		/// <summary>
		/// Typed as object, so consumers must check or cast the runtime type.
		/// IUserDefinedTypeNodePathComponent adds nested components through Values.
		/// </summary>
		object Value
		{
			get;
		}
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IUpdateAssignment : PELTELOR.ElreVia.VisuGenerated.IAssignment
	{
		/// <summary>
		/// Suspend and resume form a pair with no return value. The interface keeps no count, so
		/// whether nested suspends need matching resumes is up to the implementation.
		/// </summary>
		void ResumeMonitoring ( );
		/// <summary>
		/// Adds only monitoring control to IAssignment; initialization comes from
		/// IUpdateAssignment2, which is a separate interface.
		/// </summary>
		void SuspendMonitoring ( );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IUpdateAssignment2
	{
		/// <summary>
		/// This is the full initializer. Besides id, value and path, it takes the online
		/// application Guid, visualization, message manager, data, source position, result type and
		/// two flags. IUpdateAssignment2 does not extend IUpdateAssignment, so an object needs both
		/// interfaces to offer monitoring control and this initialization.
		/// </summary>
		void Initialize ( System.Guid gdOnlineApplication, long lId, object value, string stCompletePath, VisuGenerated.IVisualisationIEC visualisationIEC, VisuGenerated.IVisuMessageManager messageManager, VisuGenerated.IVisualizationData visualizationData, long lSourcePosition, PELTELOR.ElreVia.Core.LanguageModel.TypeClass resultType, bool bIgnoreOnlineExpressionErrors, bool bExpressionAllowed, string stType );
		/// <summary>
		/// Still must be implemented. Its Guid parameter is named for an online expression rather
		/// than an application, and the attribute directs callers to the IUpdateAssignment3
		/// overload.
		/// </summary>
		[Obsolete( "No longer used. Replaced by IUpdateAssignment3.Initialize(long, object, string, IVisualizationData, bool, long, string)" )]
		void Initialize ( System.Guid gdOnlineExpression, long lId, object value, string stCompletePath, bool bExpressionAllowed, long lSourcePosition, string stType );

		/// <summary>
		/// Get-only. Every Initialize overload takes an lSourcePosition and an stType, which match
		/// this property and Type.
		/// </summary>
		long SourcePosition
		{
			get;
		}

		/// <summary>
		/// Returns the type as a string, separate from the TypeClass resultType argument of the
		/// full initializer.
		/// </summary>
		string Type
		{
			get;
		}
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IUpdateAssignment3 : PELTELOR.ElreVia.VisuGenerated.IUpdateAssignment2
	{
		/// <summary>
		/// Differs from the obsolete overload by dropping its leading Guid and inserting
		/// IVisualizationData after the path. The remaining parameters keep the same relative
		/// order.
		/// </summary>
		void Initialize ( long lId, object value, string stCompletePath, VisuGenerated.IVisualizationData visualizationData, bool bExpressionAllowed, long lSourcePosition, string stType );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IUserDefinedTypeNodePathComponent : PELTELOR.ElreVia.VisuGenerated.ITypeNodePathComponent
	{
		/// <summary>
		/// Adds a class name to the inherited Path and Value.
		/// </summary>
		string ClassName
		{
			get;
		}

		/// <summary>
		/// Elements are typed as the base component, so an entry can itself be an
		/// IUserDefinedTypeNodePathComponent, which makes a tree of path components.
		/// </summary>
		VisuGenerated.ITypeNodePathComponent[] Values
		{
			get;
		}
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IVariablePreprocessor
	{
		/// <summary>
		/// Both string overloads are obsolete but must still be implemented. This one pairs the
		/// expression with its element; the attribute points to the IVariablePreprocessor2 overload
		/// that takes IOnlineVarRefCreateArguments.
		/// </summary>
		[Obsolete( "No longer in use. Replaced by IVariablePreprocessor2.PreprocessVariableExpression(IOnlineVarRefCreateArguments, IVisualisationElement)" )]
		string PreprocessVariableExpression ( string stVariableExpression, VisuGenerated.IVisualisationElement visualisationElement );
		/// <summary>
		/// Beyond pointing to a replacement, the obsolete message forbids this overload in code
		/// converted to Java for the web visualization.
		/// </summary>
		[Obsolete( "This method must not be used by code, that is automatically converted to Java for the Web Visualization. Replaced by IVariablePreprocessor2.PreprocessVariableExpression(IOnlineVarRefCreateArguments)" )]
		string PreprocessVariableExpression ( string stVariableExpression );
		/// <summary>
		/// The only non-obsolete member of the base interface. It takes the element that handles
		/// events and an IVariableResetter, and returns nothing.
		/// </summary>
		void PreprocessVariables ( VisuGenerated.IVisualElementIEC eventHandlingElement, PELTELOR.ElreVia.ConvertedIECCode.IVariableResetter variableResetter );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IVariablePreprocessor2 : PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor
	{
		/// <summary>
		/// Takes and returns IOnlineVarRefCreateArguments, so callers must use the returned value
		/// because an implementation may return a different object from the one passed in.
		/// </summary>
		PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments PreprocessVariableExpression ( PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments variableExpression );
		/// <summary>
		/// Element-aware variant matching the obsolete string overload that also took an
		/// IVisualisationElement.
		/// </summary>
		PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments PreprocessVariableExpression ( PELTELOR.ElreVia.OnlineExpressionInterpreter.IOnlineVarRefCreateArguments variableExpression, VisuGenerated.IVisualisationElement visualisationElement );
	}

	[RegisterIdentifiers( false )]
	[ReleasedInterface]
	public interface IVariablePreprocessorInputAction : PELTELOR.ElreVia.VisuGenerated.IVariablePreprocessor
	{
		/// <summary>
		/// Extends IVariablePreprocessor, not IVariablePreprocessor2, so an object implementing
		/// only this interface lacks the IOnlineVarRefCreateArguments overloads.
		/// </summary>
		void SetLastInputAction ( bool bLastInputAction );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuFbAnalyzeTextVarsConverted in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuFbAnalyzeTextVarsConverted.
	/// </summary>
	[ImplementExistingInterface( "VisuElemBase.VisuFbAnalyzeTextVarsConverted", "3.5.1.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuFbAnalyzeTextVarsConverted )]
	[ReleasedInterface]
	public interface IVisuFbAnalyzeTextVarsConverted
	{
		/// <summary>
		/// Text crosses this interface as char arrays rather than strings: the format is read here
		/// and the effective text is written back by Seteffectivetext.
		/// </summary>
		char[] Getpstformat ( PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// The context parameter is capitalised GlobalContext here, unlike the other members; C#
		/// callers passing it by name must match that spelling.
		/// </summary>
		void Seteffectivetext ( char[] psttext, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext GlobalContext );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuFbInputBase2 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuFbInputBase2.
	/// </summary>
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuFbInputBase2 )]
	[ReleasedInterface]
	public interface IVisuFbInputBase2
	{
		/// <summary>
		/// Hands an IInputDelegate to the IEC function block; the global context is passed with it,
		/// as with every IEC-facing call here.
		/// </summary>
		void SetInputDelegate ( VisuGenerated.IInputDelegate inputdelegate, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuFbSimpleRectangleList in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuFbSimpleRectangleList.
	/// </summary>
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuFbSimpleRectangleList )]
	[ReleasedInterface]
	public interface IVisuFbSimpleRectangleList
	{
		/// <summary>
		/// Returns a bool from the IEC side; the interface attaches no meaning of its own to either
		/// value.
		/// </summary>
		bool Addinfinite ( PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGeneratedAssemblyAccess in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGeneratedAssemblyAccess.
	/// </summary>
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGeneratedAssemblyAccess )]
	[ReleasedInterface]
	public interface IVisuGeneratedAssemblyAccess
	{
		/// <summary>
		/// Builds a visualization instance from a string-keyed parameter dictionary. This member
		/// and ElementFactory are the only ones on this interface without an IGlobalContext
		/// argument.
		/// </summary>
		VisuGenerated.IGeneratedVisualizationInstance CreateVisualizationInstance ( System.Collections.Generic.Dictionary< string, object > dictParams );
		/// <summary>
		/// Get-only, so the factory is supplied by the implementation and cannot be swapped through
		/// this interface.
		/// </summary>
		VisuGenerated.IGeneratedElementObjectFactory ElementFactory
		{
			get;
		}
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGeneratedAssemblyObjectFactory in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGeneratedAssemblyObjectFactory.
	/// </summary>
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGeneratedAssemblyObjectFactory )]
	[ReleasedInterface]
	public interface IVisuGeneratedAssemblyObjectFactory
	{
		/// <summary>
		/// Each factory method takes the IGlobalContext last, so every created object is built for
		/// a given context. The other arguments supply the struct's initial values.
		/// </summary>
		VisuGenerated.IComplexInputGenericAccess CreateComplexInput ( string stTypeName, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// Coordinates are C# short, 16 bits, so values outside -32768 to 32767 cannot be passed.
		/// </summary>
		VisuGenerated.IVisuStructPoint CreateIVisuStructPoint ( short sX, short sY, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// Takes two point objects, which callers can obtain from CreateIVisuStructPoint with the
		/// same context before building the rectangle.
		/// </summary>
		VisuGenerated.IVisuStructSimpleRectangle CreateIVisuStructSimpleRectangle ( VisuGenerated.IVisuStructPoint pttopleft, VisuGenerated.IVisuStructPoint ptbottomright, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuFbInputBase2 CreateIVisuFbInputBase2 ( PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisu_InternCommandParameters CreateIVisu_InternCommandParameters ( VisuGenerated.IVisuStructClientData pClientData, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuStructDialogOutputInfo CreateIVisuStructDialogOutputInfo ( object piecvalue, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuStructDialogOutputInfoList CreateIVisuStructDialogOutputInfoList ( PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		/// <summary>
		/// Colors and flags use long, wider than the short used for line width, font height and
		/// alignment in the neighbouring factory methods.
		/// </summary>
		VisuGenerated.IVisuStructColors CreateIVisuStructColors ( long dwframecolor, long dwfillcolor, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuStructElementLook CreateIVisuStructElementLook ( short ilinewidth, long dwfillflags, long dwframeflags, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuStructFont CreateIVisuStructFont ( short height, long flags, long color, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
		VisuGenerated.IVisuStructTextProperties CreateIVisuStructTextProperties ( short horizontalalignment, short verticalalignment, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalcontext );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess.
	/// </summary>
	[GlobalContextExtensionInterface]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess : PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Each GenerateGetter or GenerateSetter names the IEC global or constant the member
		/// targets. Renaming that IEC path requires updating the attribute string, not just the C#
		/// member.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Globals.g_DynamicTextTranslator" )]
		VisuGenerated.IVisuTextTranslator GetDynamicTextTranslator ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_MAXSUBELEMENTCOUNT" )]
		short GetVisuEleminfoMaxSubelementCountValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_SETFRAMEPATH" )]
		short GetVisuEleminfoSetFramePathValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_VISUVISIBILITY" )]
		short GetVisuEleminfoVisuVisibilityValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_SERVICE_HANDLED_OK" )]
		short GetVisuEleminfoServiceHandledOkValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_SERVICE_UNKNOWN" )]
		short GetVisuEleminfoServiceUnknownValue ( );
		/// <summary>
		/// Constants are read through methods rather than fields, and return short or long
		/// depending on the constant.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Constants.VISU_DBF_FIXED" )]
		long GetVisuDbfFixedValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.VISU_DBF_NOBGCOLOR" )]
		long GetVisuDbfNoBgColorValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.VISU_VF_SETFULLREPAINT" )]
		long GetVisuVfSetFullRRepaintValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_InternCommand_Constants.VISU_ITC_TAG_EXECUTEAPPLICATION_CLIENT" )]
		short GetVisuItcTagExecuteapplicationClientValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_InternCommand_Constants.VISU_ITC_TAG_PRINTCOMMAND" )]
		short GetVisuItcTagPrintcommandValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.EDITBOX_SUCCESS" )]
		short GetEditboxSuccessValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.EDITBOX_FAILED" )]
		short GetEditboxFailedValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.VISU_COMPLEX_INIT" )]
		long GetVisuComplexInitValue ( );
		[GenerateGetter ( "VisuElemBase.Visu_Constants.VISU_COMPLEX_UPDATE" )]
		long GetVisuComplexUpdateValue ( );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess2 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess2.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.4.0.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess2 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess2 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Each getter in this interface has a setter whose attribute names the same global path.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Globals.g_bVisualizationOnline" )]
		bool GetVisuGlobalsVisualizationOnline ( );
		[GenerateSetter ( "VisuElemBase.Visu_Globals.g_bVisualizationOnline" )]
		void SetVisuGlobalsVisualizationOnline ( bool bOnline );
		[GenerateGetter ( "VisuElemBase.Visu_Globals.g_bWString" )]
		bool GetVisuGlobalsbWString ( );
		[GenerateSetter ( "VisuElemBase.Visu_Globals.g_bWString" )]
		void SetVisuGlobalsbWString ( bool bUseWstring );
		[GenerateGetter ( "VisuElemBase.Visu_Globals.VisuDummyTextProperties" )]
		VisuGenerated.IVisuStructTextProperties GetVisuDummyTextProperties ( );
		[GenerateSetter ( "VisuElemBase.Visu_Globals.VisuDummyTextProperties" )]
		void SetVisuDummyTextProperties ( VisuGenerated.IVisuStructTextProperties newTextProperties );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess3 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess3.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.5.1.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess3 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess3 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess2, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Each later access interface lists all earlier ones and IGlobalContext as bases; C# would
		/// inherit them through the chain anyway, so the extra entries add no members.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Globals.g_bStaticElementDrawing" )]
		bool GetVisuGlobalsStaticElementDrawing ( );
		[GenerateSetter ( "VisuElemBase.Visu_Globals.g_bStaticElementDrawing" )]
		void SetVisuGlobalsStaticElementDrawing ( bool bStatic );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess4 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess4.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.5.7.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess4 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess4 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess3, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess2, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Like the other constants, these are read-only: only getters are declared.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_GET_NESTED_EDITELEMENT" )]
		short VisuEleminfoNestedEditelement ( );
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_SETDIALOGFLAGS" )]
		short VisuEleminfoSetDialogFlags ( );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess5 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess5.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.5.8.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess5 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess5 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess4, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess3, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess2, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// The current visualization is held as an IEC global string, with both a getter and a
		/// setter on the same path.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Globals.CURRENTVISU" )]
		string GetCurrentVisu ( );
		[GenerateSetter ( "VisuElemBase.Visu_Globals.CURRENTVISU" )]
		void SetCurrentVisu ( string stCurrentVisu );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess6 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess6.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.5.13.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess6 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess6 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess5, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess4, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess3, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess2, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Returns short, matching the other element-info constants.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_ElementInfo_Constants.VISU_ELEMINFO_GET_VISU_SIZE_ALGORITHM_VERSION" )]
		short GetVisuEleminfoVisuSizeAlgorithmVersionValue ( );
	}

	/// <summary>
	/// Access to implementation of VisuElemBase.IVisuGlobalContextAccess7 in IEC application.
	/// This interface provides methods to access the typed | untyped IEC interface VisuElemBase.IVisuGlobalContextAccess7.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "4.3.0.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextAccess7 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextAccess7 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess6, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess5, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess4, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess3, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess2, PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextAccess, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Same getter and setter pattern as g_bWString in IVisuGlobalContextAccess2, targeting
		/// g_bUTF8Encoding instead.
		/// </summary>
		[GenerateGetter ( "VisuElemBase.Visu_Globals.g_bUTF8Encoding" )]
		bool GetVisuGlobalsbUTF8String ( );
		/// <summary>
		/// Setting this writes the IEC global named in the attribute; the parameter name shares the
		/// bUseWstring spelling with the g_bWString setter.
		/// </summary>
		[GenerateSetter ( "VisuElemBase.Visu_Globals.g_bUTF8Encoding" )]
		void SetVisuGlobalsbUTF8String ( bool bUseWstring );
	}

	/// <summary>
	/// Delegate access to IEC methods in Global Context
	/// This interface provides methods to delegate to methods of an existing IEC application.
	/// </summary>
	[GlobalContextExtensionInterface]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextProxy )]
	[ReleasedInterface]
	public interface IVisuGlobalContextProxy : PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// Each Publish attribute names the IEC function the method stands for, with the global
		/// context appended to its parameters. The element count is passed as a short separately
		/// from the array, so it can differ from the array's Length.
		/// </summary>
		[Publish ( "VisuElemBase.Visu_FctGetMaximalElementsInList" )]
		long Visu_FctGetMaximalElementsInList( VisuGenerated.IVisualElementIEC[] piElems, short iCount, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// The Datatype pairs mark stBmp as an IEC String. The draw-background state is passed in a
		/// BoolWrapper alongside the bool return value.
		/// </summary>
		[Publish ( "VisuElemBase.Visu_FctHandleVisuDrawBackground" ), Datatype ( new string[ 2 ] { "stBmp", "String" } )]
		bool Visu_FctHandleVisuDrawBackground( VisuGenerated.IVisuStructClientData pClientData, VisuGenerated.IVisualisationIEC visu, string stBmp, VisuGenerated.IVisuStructPoint ptbmpsize, long dwBmpFlags, long dwBgColor, PELTELOR.ElreVia.ConvertedIECCode.BoolWrapper pDrawBackground, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// Takes an int count and an int offset with the element array, unlike the short count of
		/// Visu_FctGetMaximalElementsInList.
		/// </summary>
		[Publish ( "VisuElemBase.Visu_FctAssignElemNumbers" )]
		bool Visu_FctAssignElemNumbers( VisuGenerated.IVisualElementIEC[] pvel, int diCount, int diOffset, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// The Datatype attribute declares both string parameters, frame name and path prefix, as
		/// IEC String.
		/// </summary>
		[Publish ( "VisuElemBase.Visu_FctCallFrameSetPathElementInfo" ), Datatype ( new string[ 4 ] { "stFrameName", "String", "stPathPrefix", "String" } )]
		bool Visu_FctCallFrameSetPathElementInfo( VisuGenerated.IVisualElementIEC frame, VisuGenerated.IVisualisationIEC visCaller, string stFrameName, string stPathPrefix, long dwVisIndex, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// The flag target arrives as a ShortWrapper and the flag value as a plain short.
		/// </summary>
		[Publish ( "VisuElemBase.Visu_FctSetByteFlag" )]
		bool Visu_FctSetByteFlag( PELTELOR.ElreVia.ConvertedIECCode.ShortWrapper pt, short bt, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
		/// <summary>
		/// Returns nothing; it takes the client data and the rectangle to draw in.
		/// </summary>
		[Publish ( "VisuElemBase.VisuFctDrawElementNotAvailable" )]
		void VisuFctDrawElementNotAvailable( VisuGenerated.IVisuStructClientData pCurrentClientData, VisuGenerated.IVisuStructSimpleRectangle rect, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
	}

	/// <summary>
	/// Delegate access to IEC methods in Global Context
	/// This interface provides methods to delegate to methods of an existing IEC application.
	/// </summary>
	[GlobalContextExtensionInterface( "VisuElemBase", "3.4.3.0" )]
	[RegisterIdentifiers( RegisterIdentifiersOrdinal.VisuElemBase_IVisuGlobalContextProxy2 )]
	[ReleasedInterface]
	public interface IVisuGlobalContextProxy2 : PELTELOR.ElreVia.VisuGenerated.IVisuGlobalContextProxy, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext
	{
		/// <summary>
		/// The only member IVisuGlobalContextProxy2 adds. It combines two long checksums into a
		/// long through the IEC function named in the attribute.
		/// </summary>
		[Publish ( "VisuElemBase.VisuFctAddChecksum" )]
		long VisuFctAddChecksum( long cs1, long cs2, PELTELOR.ElreVia.ConvertedIECCode.IGlobalContext globalContext );
	}
}
