using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Services;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.ObjectCommands;
using _3S.ElreVia.CFCObject;
using _3S.ElreVia.GVLObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.NWLObject;
using _3S.ElreVia.ScriptEngine;



namespace AlleTro
{
	/// <summary>
	/// Central access point to the tool's services and object factories; each member forwards to
	/// one shared DependencyBag.
	/// </summary>
	static internal class APEnvironment
	{
	
		static public ICFCText CreateCFCText()
		{
			return s_bag.Value.CFCTextProvider.Create();
		}
		static public _3S.ElreVia.PLCopenXML.IPLCopenXMLExportService CreatePLCopenXMLExportService()
		{
			return s_bag.Value.PLCopenXMLExportServiceProvider.Create();
		}
		static public _3S.ElreVia.ScriptEngine.IScriptDriverProjects ScriptDriverProjects
		{
			get
			{
				// Returns the first registered script-projects driver; First() throws when none is
				// registered.
				return s_bag.Value.ScriptDriverProjectsProvider.Value.First();
			}
		}
		static public _3S.ElreVia.PLCopenXML.IPLCopenXMLImportService CreatePLCopenXMLImportService()
		{
			return s_bag.Value.PLCopenXMLImportServiceProvider.Create();
		}
		static public IArchiveWriter CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}
		static public _3S.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			get
			{
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}
		static public _3S.ElreVia.ScriptEngine.IScriptEngine ScriptEngine
		{
			get
			{
				return s_bag.Value.ScriptEngineProvider.Value;
			}
		}
		static public _3S.ElreVia.ObjectCommands.INativeXmlImportService2 CreateNativeXmlImportService()
		{
			return s_bag.Value.NativeXmlImportServiceProvider.Create();
		}
		static public _3S.ElreVia.ObjectCommands.INativeXmlExportService2 CreateNativeXmlExportService()
		{
			return s_bag.Value.NativeXmlExportServiceProvider.Create();
		}
		static public string ProfileName
		{
			get
			{
				return s_bag.Value.ProfileInformation.ProfileName;
			}
		}
		static public _3S.ElreVia.Core.Components.Profile Profile
		{
			get
			{
				return s_bag.Value.ProfileInformation.Profile;
			}
		}
		static public IMessageServiceWithKeys MessageService
		{
			get
			{
				return s_bag.Value.MessageServiceProvider.Value;
			}
		}
		static public IMessageCategory ExportImportMessageCategory
		{
			get
			{
				return s_bag.Value.ExportImportMessageCategoryProvider.Value;
			}
		}
		static public IMessageStorage2 MessageStorage
		{
			get
			{
				return s_bag.Value.MessageStorageProvider.Value;
			}
		}
		static public _3S.ElreVia.CFCObject.ICFCPin CreateCFCInOutPin()
		{
			return s_bag.Value.CFCInOutPinProvider.Create();
		}
		static public _3S.ElreVia.CFCObject.ICFCPin CreateCFCInputPin()
		{
			return s_bag.Value.CFCInputPinProvider.Create();
		}
		static public _3S.ElreVia.Core.Online.IOnlineManager OnlineMgr
		{
			get
			{
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		}
		static public _3S.ElreVia.CFCObject.ICFCElement CreateCFCCommentElement()
		{
			return s_bag.Value.CFCCommentElementProvider.Create();
		}
		static public _3S.ElreVia.CFCObject.ICFCConnection CreateCFCConnection()
		{
			return s_bag.Value.CFCConnectionProvider.Create();
		}
		static public _3S.ElreVia.CFCObject.ICFCElement CreateCFCInputElement()
		{
			return s_bag.Value.CFCInputElementProvider.Create();
		}
		static public _3S.ElreVia.CFCObject.ICFCPin CreateCFCOutputPin()
		{
			return s_bag.Value.CFCOutputPinProvider.Create();
		}
		static public _3S.ElreVia.CFCObject.ICFCElement CreateCFCBoxElement()
		{
			return s_bag.Value.CFCBoxElementProvider.Create();
		}
		static public _3S.ElreVia.GVLObject.IGVLObject CreateGVLObject()
		{
			return s_bag.Value.GVLObjectProvider.Create();
		}
		static public IObjectFactory CreateAlarmGroupObjectFactory()
		{
			return s_bag.Value.AlarmGroupObjectFactoryProvider.Create();
		}
		static public IObjectFactory CreateAlarmConfigurationObjectFactory()
		{
			return s_bag.Value.AlarmConfigurationObjectFactoryProvider.Create();
		}
		static public IObjectManager13 ObjectMgr
		{
			get
			{
				return s_bag.Value.ObjectMgrProvider.Value;
			}
		}
		static public IArchiveWriter CreateNewBinaryArchiveWriter()
		{
			return s_bag.Value.NewBinaryArchiveWriterProvider.Create();
		}
		static public IArchiveReader CreateNewBinaryArchiveReader()
		{
			return s_bag.Value.NewBinaryArchiveReaderProvider.Create();
		}
	
		static public _3S.ElreVia.POUObject.IPOUObject CreatePOUObject()
		{
			return s_bag.Value.POUObjectProvider.Create();
		}
		static public IFolderObject CreateFolderObject()
		{
			return s_bag.Value.FolderObjectProvider.Create();
		}
		static public _3S.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
		{
			return s_bag.Value.STImplementationObjectProvider.Create();
		}

		static public _3S.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
		{
			return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
		}
		
static public IAvailableHotkeysProvider CreateUnifiingHotkeysProvider()
		{
			return s_bag.Value.UnifiingHotkeysProviderProvider.Create();
		}
		static public _3S.ElreVia.VisualElem.IVisualElem15 CreateGenericVisualElem()
		{
			return s_bag.Value.GenericVisualElemProvider.Create();
		}
		static public _3S.ElreVia.Core.IEngine5 Engine
		{
			get
			{
				return s_bag.Value.EngineProvider.Value;
			}
		}
		static public IObjectProperty CreateAutoGenProperty()
		{
			return s_bag.Value.AutoGenPropertyProvider.Create();
		}
		static public _3S.ElreVia.Core.LanguageModel.ILanguageModelManager12 LanguageModelMgr
		{
			get
			{
				return s_bag.Value.LanguageModelMgrProvider.Value;
			}
		}
		static public Type STImplementationObjectFactoryTypeOrNull
		{
			get
			{
				// The name marks that this may return null when the factory type is not available.
				return s_bag.Value.STImplementationObjectFactoryTypeInfo.Type;
			}
		}
		static public _3S.ElreVia.ImplementationObject.IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
		{
			return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
		}
		static public IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}
		static public _3S.ElreVia.NWLObject.IBoxTreeBox2 CreateBoxTreeBox()
		{
			return s_bag.Value.BoxTreeBoxProvider.Create();
		}
		static public _3S.ElreVia.NWLObject.IBoxTreeOperand CreateBoxTreeOperand()
		{
			return s_bag.Value.BoxTreeOperandProvider.Create();
		}
		static public _3S.ElreVia.NWLObject.INetwork CreateNetwork()
		{
			return s_bag.Value.NetworkProvider.Create();
		}
		static public _3S.ElreVia.NWLObject.IOperand CreateOperand()
		{
			return s_bag.Value.OperandProvider.Create();
		}
		
		/// <summary>
		/// The bag is built on first use of any member, not at type load; Lazy with the default
		/// mode makes creation thread-safe, so one instance is shared by all callers.
		/// </summary>
		static private Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(
            delegate {return new DependencyBag();});
	}

}
