using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	/// <summary>
	/// Alarm group template object within an alarm configuration device.
	/// </summary>
	[TypeGuid("{B85910C7-CDCA-4B28-8F20-E4EBFD43B671}")]
	[StorageVersion( "4.5.0.0" )]
	internal sealed class AlarmGroupTemplateObject : AbstractAlarmGroupObject, IAlarmGroupTemplateObject, ILanguageModelProvider3, IRefactoringCommandContext
    {
        /// <summary>
        /// Creates a new AlarmGroupTemplateObject.
        /// </summary>
        public AlarmGroupTemplateObject ()
        {
        }

        /// <summary>
        /// Creates a new AlarmGroupObject
        /// </summary>
        /// <returns>New AlarmGroupObject</returns>
        public IAlarmGroupObject CreateAlarmGroup()
        {
            // The group is created without a parent or any link back to this template; placing it
            // and copying template data is left to the caller.
            return new AlarmGroupObject();
        }

        /// <summary>
        ///  Name of the type for the alarm definition variable
        /// </summary>
        [DefaultSerialization( "TypeForAlarmDefinition" )]
        [StorageVersion( "4.5.0.0" )]
        [StorageDefaultValue( null )]
        [DefaultDuplication( DuplicationMethod.Shallow )]
        private string _typeForAlarmDefinition;

        /// <summary>
        /// Property-wrapper around _typeForAlarmDefinition.
        /// </summary>
        public string TypeForAlarmDefinition
        {
            get { return _typeForAlarmDefinition; }
            set { _typeForAlarmDefinition = value; }
        }


        /// <summary>
        /// The name for the instance of the type that will be generated for the alarm definition
        /// </summary>
        [DefaultSerialization( "InstanceForAlarmDefinition" )]
        [StorageVersion("4.5.0.0")]
        [StorageDefaultValue("inst")]
        [DefaultDuplication(DuplicationMethod.Default)]
        private string _instanceForAlarmDefinition = "inst";

        /// <summary>
        /// Property-wrapper around _instanceForAlarmDefinition.
        /// </summary>
        public string InstanceForAlarmDefinition
        {
            get { return _instanceForAlarmDefinition; }
            set { _instanceForAlarmDefinition = value; }
        }


        /// <see cref="IObject.AcceptsParentObject(IObject)"/>
        public override bool AcceptsParentObject (IObject parentObject)
        {
            // A null parent is accepted so that the object can be checked before it has been
            // inserted anywhere.
            return parentObject == null || parentObject is IApplicationObject;
        }

        /// <see cref="IObject.Namespace"/>
        public override Guid Namespace
        {
            get { return Guids.ALARM_GROUP_TEMPLATE_NAMESPACE; }
        }

        #region interface ILanguageModelProvider2

        /// <see cref="ILanguageModelProvider.NeedsContextForLanguageModelProvision"/>
        public bool NeedsContextForLanguageModelProvision
        {
            // Always true, because the generated model depends on the object's place in the
            // project and on its parent object.
            get { return true; }
        }

        /// <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider.GetLanguageModel"/>
        public string GetLanguageModel()
        {
            // Passes no code tables, so the generator returns only the language model text.
            return this.DoGetLanguageModel(null);
        }

        /// <see cref="PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelProvider2.GetLanguageModel2"/>
        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            // The list is created before generation so that callers always receive a non-null
            // list, even if the generator adds nothing to it.
            codeTables = new List<List<string>>();
            return this.DoGetLanguageModel(codeTables);
        }

        /// <summary>
        /// Shared by both language model entry points; codeTables is null when the caller asked for
        /// no tables.
        /// </summary>
        private string DoGetLanguageModel(List<List<string>> codeTables)
        {
            // An empty parent guid means the template sits directly at the top of its structure,
            // outside any alarm configuration.
            if (_metaObject.ParentObjectGuid == Guid.Empty)
            {
                //template groups are also located in the same device/project structure as condition objects (which result in a event enum entry -
                //not only the alarm configuration. this means, that - even if the alarm configuration device is removed from the library -
                //the inserted template group generates a event enum entry.
                //This would lead to a inconsistency between the enum generated by the alarm configuration and the enum generated by the deleted device.
                // -> trigger the generation of the licensing language model also in this case
                AlarmConfigPutLanguageModelScheduler.ScheduleAlarmConfigPutLicensingLanguageModel();
            }
            // A new generator is built on each call, so the output always reflects the current
            // field values.
            return new AlarmGroupTemplateSTCodeGenerator(this).GetLanguageModel(codeTables);
        }
        #endregion

        /// <summary>
        /// This will cause a complete language model parsing (but not compiling) of this object.
        /// Can be used in different situations to force such a step.
        /// </summary>
        internal void PutLanguageModel ()
        {
            // Without a meta object the object is not yet part of a project, so there is nothing
            // to put.
            if (_metaObject != null)
            {
                ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).PutLanguageModel((ILanguageModelProvider)this, false);
            }
        }

        /// <see cref="IValueListObject.GetLibraryNameSpace(int, Guid)"/>
        public string GetLibraryNameSpace (int projectHandle, Guid applicationGuid)
        {
            // The current project comes from this object's own meta object, which may differ from
            // the project selected by projectHandle.
            IProject currentProject = APEnvironment.Engine.Projects.GetProjectByHandle(MetaObject.ProjectHandle);
            var preCompileUtilities = APEnvironment.LanguageModelUtilities.PreCompileUtils as LanguageModelUtilities.IPreCompileUtilities4;
            // Older pre-compile utilities without the item path lookup yield an empty namespace
            // instead of an exception.
            if (preCompileUtilities == null)
            {
                return string.Empty;
            }
            LanguageModelUtilities.IGetLibInformation libInfo = preCompileUtilities.CreateLibInfo();

            IProject project = Fun.Find<IProject>(proj => proj.Handle == projectHandle, APEnvironment.Engine.Projects.Projects);
            Stack<LibManObject.ILibManItem> itemPathStack = new Stack<LibManObject.ILibManItem>();
            // The stack is filled while walking from the project down to the library that holds
            // applicationGuid.
            if (preCompileUtilities.GetItemPathFromProjectRec(itemPathStack, project, applicationGuid, currentProject, libInfo))
            {
                // Namespaces are reversed and joined with dots, so a stack of B on top of A gives
                // "A.B".
                return new ElreVia.Utilities.DPath(Fun.Reversed<string>(Fun.Map<LibManObject.ILibManItem, string>(lmi => lmi.Namespace, itemPathStack))).ToString(".");
            }

            // An empty string also means that no library path to the application was found.
            return string.Empty;
        }

        protected override void AddSearchableTextBlocks(List<SearchableTextBlock> result)
        {
            base.AddSearchableTextBlocks(result);

            // Only a non-empty type name is offered to search, so empty fields produce no blocks.
            if (!string.IsNullOrEmpty(this._typeForAlarmDefinition)) 
            { 
                AddSearchableTextBlock(result, this._typeForAlarmDefinition, EditorPosition.TypeForAlarmDefinition); 
            }

        }

        protected override IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset,
            int nLength, string stReplacement)
        {
            // The base result is discarded, and this method always returns null, even if the base
            // reported a message.
            base.Replace(nPosition, position, nPositionOffset, nLength, stReplacement);
            if (position == EditorPosition.TypeForAlarmDefinition)
            {
                // The field is edited in place at the offset inside the type name, not replaced as
                // a whole.
                AlarmCommon.Replace(ref _typeForAlarmDefinition, nPositionOffset, nLength, stReplacement);
            }
            return null;
        }

        protected override string GetContentString(EditorPosition position)
        {
            if (position == EditorPosition.TypeForAlarmDefinition)
            {
                return _typeForAlarmDefinition;
            }
            return base.GetContentString(position);
        }

        protected override bool RenameIntern(IRefactoringRenameOperation renameOperation, PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceNode node)
        {
            bool somethingRenamed = false;
            // Only the low byte of the message position carries the editor position; the higher
            // bits hold other position data.
            EditorPosition position = ((EditorPosition)(((IMessage)node).Position & 0xFF));
            if (position == EditorPosition.TypeForAlarmDefinition)
            {
                _typeForAlarmDefinition = AlarmCommon.Replace(_typeForAlarmDefinition, renameOperation, node);
                somethingRenamed = true;
            }

            // The base rename runs only if the type name was not renamed, so a node is never
            // handled twice.
            return somethingRenamed || base.RenameIntern(renameOperation, node);
        }

        /// <see cref="IRefactoringCommandContext.GetRefactoringContext"/>
        public RefactoringContextType GetRefactoringContext(out Guid signatureGuid, out string stDescription)
        {
            // Without a meta object there is no signature to refer to, so an empty context is
            // returned.
            if (_metaObject != null)
            {
                signatureGuid = _metaObject.ObjectGuid;
                stDescription = _metaObject.Name;
                return RefactoringContextType.Signature;
            }
            else
            {
                stDescription = string.Empty;
                signatureGuid = Guid.Empty;
                return RefactoringContextType.None;
            }
        }
    }
}
