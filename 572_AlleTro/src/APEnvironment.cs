using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Services;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.ScriptEngine;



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
		static public PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportService CreatePLCopenXMLExportService()
		{
			return s_bag.Value.PLCopenXMLExportServiceProvider.Create();
		}
		static public PELTELOR.ElreVia.ScriptEngine.IScriptDriverProjects ScriptDriverProjects
		{
			get
			{
				// Returns the first registered script-projects driver; First() throws when none is
				// registered.
				return s_bag.Value.ScriptDriverProjectsProvider.Value.First();
			}
		}
		static public PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportService CreatePLCopenXMLImportService()
		{
			return s_bag.Value.PLCopenXMLImportServiceProvider.Create();
		}
		static public IArchiveWriter CreateBinaryArchiveWriter()
		{
			return s_bag.Value.BinaryArchiveWriterProvider.Create();
		}
		static public PELTELOR.ElreVia.Core.Views.IWinFormWrapper FrameForm
		{
			get
			{
				return s_bag.Value.FrameFormProxy.FrameForm;
			}
		}
		static public PELTELOR.ElreVia.ScriptEngine.IScriptEngine ScriptEngine
		{
			get
			{
				return s_bag.Value.ScriptEngineProvider.Value;
			}
		}
		static public PELTELOR.ElreVia.ObjectCommands.INativeXmlImportService2 CreateNativeXmlImportService()
		{
			return s_bag.Value.NativeXmlImportServiceProvider.Create();
		}
		static public PELTELOR.ElreVia.ObjectCommands.INativeXmlExportService2 CreateNativeXmlExportService()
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
		static public PELTELOR.ElreVia.Core.Components.Profile Profile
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
		static public PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCInOutPin()
		{
			return s_bag.Value.CFCInOutPinProvider.Create();
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCInputPin()
		{
			return s_bag.Value.CFCInputPinProvider.Create();
		}
		static public PELTELOR.ElreVia.Core.Online.IOnlineManager OnlineMgr
		{
			get
			{
				return s_bag.Value.OnlineMgrProvider.Value;
			}
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCElement CreateCFCCommentElement()
		{
			return s_bag.Value.CFCCommentElementProvider.Create();
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCConnection CreateCFCConnection()
		{
			return s_bag.Value.CFCConnectionProvider.Create();
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCElement CreateCFCInputElement()
		{
			return s_bag.Value.CFCInputElementProvider.Create();
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCPin CreateCFCOutputPin()
		{
			return s_bag.Value.CFCOutputPinProvider.Create();
		}
		static public PELTELOR.ElreVia.CFCObject.ICFCElement CreateCFCBoxElement()
		{
			return s_bag.Value.CFCBoxElementProvider.Create();
		}
		static public PELTELOR.ElreVia.GVLObject.IGVLObject CreateGVLObject()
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
	
		static public PELTELOR.ElreVia.POUObject.IPOUObject CreatePOUObject()
		{
			return s_bag.Value.POUObjectProvider.Create();
		}
		static public IFolderObject CreateFolderObject()
		{
			return s_bag.Value.FolderObjectProvider.Create();
		}
		static public PELTELOR.ElreVia.STObject.ISTImplementationObject CreateSTImplementationObject()
		{
			return s_bag.Value.STImplementationObjectProvider.Create();
		}

		static public PELTELOR.ElreVia.VisualObject.IVisualObjectSearchAlgorithms2 CreateVisualizationAlgorithmHelper()
		{
			return s_bag.Value.VisualizationAlgorithmHelperProvider.Create();
		}
		
static public IAvailableHotkeysProvider CreateUnifiingHotkeysProvider()
		{
			return s_bag.Value.UnifiingHotkeysProviderProvider.Create();
		}
#if ALLETRO_VISU // IVisualElem15 (662, 164/666 being joined) is in no built project yet
		static public PELTELOR.ElreVia.VisualElem.IVisualElem15 CreateGenericVisualElem()
		{
			return s_bag.Value.GenericVisualElemProvider.Create();
		}
#endif
		static public PELTELOR.ElreVia.Core.IEngine5 Engine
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
		static public PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager21 LanguageModelMgr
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
		static public PELTELOR.ElreVia.ImplementationObject.IImplementationObjectFactory CreateImplementationObjectFactory(Guid typeGuid)
		{
			return s_bag.Value.AnyImplementationObjectFactoryProvider.Create(typeGuid);
		}
		static public IArchiveReader CreateBinaryArchiveReader()
		{
			return s_bag.Value.BinaryArchiveReaderProvider.Create();
		}
		static public PELTELOR.ElreVia.NWLObject.IBoxTreeBox2 CreateBoxTreeBox()
		{
			return s_bag.Value.BoxTreeBoxProvider.Create();
		}
		static public PELTELOR.ElreVia.NWLObject.IBoxTreeOperand CreateBoxTreeOperand()
		{
			return s_bag.Value.BoxTreeOperandProvider.Create();
		}
		static public PELTELOR.ElreVia.NWLObject.INetwork CreateNetwork()
		{
			return s_bag.Value.NetworkProvider.Create();
		}
		static public PELTELOR.ElreVia.NWLObject.IOperand CreateOperand()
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
