/*
 * Connects an alarm class object to compilation. When code generators are registered, it adds an
 * ST code generator for the class. If the parent object is an application, it also adds
 * online-change and precompile observers and an entry in AlarmManager; unregistration undoes these
 * steps in reverse order. It also resubscribes variables when the device state changes, sends
 * visitors to the alarm-class visit, and feeds analysis with language-model data, note references
 * and the variable references of every action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Dialogs;
using PELTELOR.ElreVia.AlarmConfigurationObjects.Extensions;
using PELTELOR.ElreVia.CodeStructuring;
using PELTELOR.ElreVia.Compression;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.PropertyGridControl.UITypeEditors;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Compilation;
using PELTELOR.ElreVia.Core.ConflictManagement;
using PELTELOR.ElreVia.Core.DataSources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.UtilityOnline;
using PELTELOR.ElreVia.UtilityOnline.Dialogs;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Utilities.Controls.LanguageModelDataGrid;
using PELTELOR.ElreVia.VariableUsage;
using PELTELOR.ElreVia.VisuUtilities;

using ComponentValueType = PELTELOR.ElreVia.Core.Objects.ValueType;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[TypeGuid("{AF4EDF71-3A84-41a1-B51F-9E4E25CC18B8}", "Projects", AlarmConfigurationSTCodeGenerator.PLUGIN_NAME, After = new string[] { AlarmConfigurationSTCodeGenerator.PLUGIN_NAME, "DataSources", "Options" }, CompatibleTo30All = false)]
	[StorageVersion(OBJECT_VERSION)]
	internal partial class AlarmClassObject : GenericDevTreeTypeObject, IAlarmClassObject, IAnalyzable
	{
		readonly List<AlarmMessage> _listChoppedAlarms = new List<AlarmMessage>();
		IHardwarePath               _hwPath;
		IVariableSubscription       _oldVariableSubscription;
		// The observer fields are set during registration and cleared once they are unregistered,
		// so a non-null value means the handler still holds that observer.
		PrecompileObject            _precompileObserver;
		OnlineChangeObject          _onlineChangeObserver;

		internal AlarmClassObject()
		{
		}

		internal override void RegisterCodeGenerators(RegisterCodeGeneratorArguments arguments)
		{
			base.RegisterCodeGenerators(arguments);
			// The ST generator is added only when the handler is a compile context; handlers of
			// other kinds still get the observers below.
			if ( arguments.Handler is ICompileContext )
			{
				((ICompileContext)arguments.Handler).RegisterSTCodeGenerator(null, new AlarmClassSTCodeGenerator(this));
			}
			// The observers and the AlarmManager entry need an application parent; under any other
			// parent they are skipped, and unregistration then finds nothing to remove.
			IApplicationObject app = ((IMetaObject)MetaObject.Parent).Object as IApplicationObject;
			if ( null != app )
			{
				arguments.Handler.RegisterOnlineChangeObserver(app, _onlineChangeObserver = new OnlineChangeObject(this));
				arguments.Handler.RegisterPrecompileObserver(app, _precompileObserver = new PrecompileObject(this));
				AlarmManager.AddClassAndDataSource(app, this);
			}
		}

		internal override void UnregisterCodeGenerators(UnregisterCodeGeneratorArguments arguments)
		{
			// Steps run in the reverse of registration: observers first, then the AlarmManager
			// entry, then the ST generator, and the base class last.
			if ( null != _onlineChangeObserver )
			{
				arguments.Handler.UnregisterOnlineChangeObserver(_onlineChangeObserver);
				_onlineChangeObserver = null;
			}
			if ( null != _precompileObserver )
			{
				arguments.Handler.UnregisterPrecompileObserver(_precompileObserver);
				_precompileObserver = null;
			}
			// The parent is resolved as in registration, through the parent meta
			// object's Object. Both must find the same application for the entry to be
			// removed.
			IApplicationObject app = ((IMetaObject)this.MetaObject.Parent).Object as IApplicationObject;
			if ( app != null )
			{
				AlarmManager.RemoveClassAndDataSource(app, this);
			}
			// Registration passed the generator instance, while removal here passes this object's
			// meta object.
			if ( arguments.Handler is ICompileContext )
			{
				((ICompileContext)arguments.Handler).UnregisterSTCodeGenerator(null, this.MetaObject);
			}
			base.UnregisterCodeGenerators(arguments);
		}

		protected override void OnDeviceStateChanged()
		{
			// Variables are resubscribed before the base class handles the state change.
			OnSubscribeVariables();
			base.OnDeviceStateChanged();
		}


		public override void AcceptVisitor(IMetaObjectVisitor aVisitor)
		{
			// Visitors are sent to VisitAlarmClass with the meta object, and the base
			// implementation is not called.
			aVisitor.VisitAlarmClass(this.MetaObject);
		}

		void IAnalyzable.Analyze(AnalyzeArgument arg)
		{
			base.AcceptLMDataVisitor(arg.LanguageModelDataAnalyzer);

			base.ExportSimpleNotesReferences(this.MetaObject.IProjectModel, false, arg.DataReferencesExports);

			// Each action exports its own variable references against this class's meta object.
			foreach ( IAlarmNotificationBase act in Actions )
			{
				act.ExportVariableReferences(this.MetaObject, arg.DataReferencesExports);
			}
		}
	}
}
