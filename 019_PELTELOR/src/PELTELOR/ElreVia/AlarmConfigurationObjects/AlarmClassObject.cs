using System;
using System.Windows.Forms;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;									
using PELTELOR.ElreVia.Core.LanguageModel;					
using PELTELOR.ElreVia.AlarmConfigurationObjects.Properties; 
using PELTELOR.ElreVia.Core.Objects;							
using PELTELOR.ElreVia.Core.Reporting;	
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Core.ExceptionHandling;
using PELTELOR.ElreVia.ImagePool;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// An alarm class placed in a project. It generates ST code and keeps CallNotifiable parameters
    /// in line with function-block signature changes.
    /// </summary>
    [TypeGuid("{B8B46F61-C7C1-4259-87E4-26FE674798F9}")]
    [StorageVersionAttribute("3.4.3.0")]
    class AlarmClassObject : AbstractAlarmClassObject, ILanguageModelProvider3, IHasExpression
    {
        public AlarmClassObject()
            : base()
        {
            // This static event holds a reference to every alarm class, so the finalizer's
            // unsubscribe can run only after the event has let go of that reference.
            APEnvironment.LanguageModelMgr.SignatureChanged += OnSignatureChanged;
        }

        ~AlarmClassObject()
        {
            APEnvironment.LanguageModelMgr.SignatureChanged -= OnSignatureChanged;
        }

        private void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            // Only function-block signature changes can affect the additional parameter structure
            // used by call notifiables.
            if (Operator.FunctionBlock == e.OldSignature.POUType)
            {
                // we do not know whether a notify
                // action uses the structure of additional parameters, 
                // however, we check it.
                bool bUsesAdditionalParameterStructure = false;
                // This scan runs on the in-memory copy, so a modifiable object is fetched only
                // when at least one action is affected.
                foreach (var item in NotificationActions)
                {
                    CallNotifiable callNotifiable = item.Executable as CallNotifiable;
                    if (null != callNotifiable)
                    {
                        bUsesAdditionalParameterStructure = callNotifiable.UsesAdditionalParameterStructure(e.OldSignature);
                        if (bUsesAdditionalParameterStructure)
                        {
                            break;
                        }
                    }
                }

                // now we update the notify actions.
                if (bUsesAdditionalParameterStructure && null != _metaObject)
                {
                    IMetaObject metaObject = null;
                    try
                    {
                        // don't set it to modify; only if this is necessary. For non-library projects >no un-Dirty is done.
                        if (null != _metaObject && _metaObject.IsToModify)
                        {
                            metaObject = _metaObject;
                        }
                        else
                        {
                            // If the object is read-only or permission is denied, the exception is
                            // swallowed and metaObject stays null, so no update happens.
                            metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_metaObject.ProjectHandle, _metaObject.ObjectGuid);
                        }
                    }
                    catch (Exception /*readOnlyException or PermissionDenied*/) { }
                    if (null != metaObject)
                    {
                        // The update is applied to the modifiable copy's actions, not to this
                        // instance, and then stored back with SetObject.
                        foreach (IAlarmNotificationAction item in ((IAlarmClassObject)metaObject.Object).NotificationActions)
                        {
                            CallNotifiable callNotifiable = item.Executable as CallNotifiable;
                            if (null != callNotifiable)
                            {
                                if (callNotifiable.UsesAdditionalParameterStructure(e.OldSignature))
                                {
                                    callNotifiable.UpdateAdditionalParameterStructure(e.OldSignature, e.NewSignature);
                                }
                            }
                        }
                        APEnvironment.ObjectMgr.SetObject(metaObject, true, null);
                    }
                }
            }
        }

        /// <summary>
        /// Namespace guid getter
        /// </summary>
        public override Guid Namespace
        {
            get { return Guids.ALARM_CLASS_NAMESPACE; }
        }

        /// <summary>
        /// Determines whether the tpye of the given object is acceptable for the target object as parent objects..
        /// </summary>
        /// <param name="parentObject">Parent object to check.</param>
        /// <returns>
        /// True, if the given <paramref name="parentObject"/>'s type is acceptable, false otherwise.
        /// </returns>
        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Accepted as a root object, or under any parent that AlarmCommon allows.
            return AlarmCommon.AcceptsParentObject(parentObject)
                || parentObject == null;
        }

        /// <summary>
        /// ILanguageModelProvider implementation to process text definitions.
        /// </summary>
        /// <param name="codeTables">Receives the tables of variables and types to declare.</param>
        public virtual String GetLanguageModel2(out List<List<String>> codeTables)
        {
            codeTables = new List<List<String>>();
            return DoGetLanguageModel(codeTables);
        }

        /// <summary>
        /// This method indicates that the language model of the object is
        /// needing a context for language model provision.
        /// As a code generation tool, this object is always an universal object 
        /// needing more information about the container to generate code appropriate.
        /// </summary>
        public virtual bool NeedsContextForLanguageModelProvision
        {
            // Always true. The real ST code needs context about the container, which this object
            // alone cannot supply.
            get { return true; }
        }

        /// <summary>
        /// This method has to generate "dummy" ST code. 
        /// It is needed for the requirements of the object manager 
        /// (the object has implemented the ILanguageModelProvider interface). 
        /// ST code will be generated in GetLanguageModel(ILanguageModelType languageModelType) 
        /// after all vital context information is provided.
        /// </summary>
        /// <returns>A String that will be used as language model.</returns>
        public virtual String GetLanguageModel()
        {
            // Called without code tables. The result only meets the provider contract, and full
            // generation happens once context is available.
            return DoGetLanguageModel(null);
        }

        /// <summary>
        /// Generate the ST code.
        /// </summary>
        /// <param name="codeTables">StringTable that contains all variables and types to declare.</param>
        /// <returns>
        /// ST-language model for this object.
        /// </returns>
        private String DoGetLanguageModel(List<List<String>> codeTables)
        {
            return new CodeGeneration.AlarmClassSTCodeGenerator(this).GetLanguageModel(codeTables);
        }

        #region LanguageModelData

        /// <summary>
        /// stores the variables and data of this object which are needed for ST code generation.
        /// </summary>
        internal ElreVia.AlarmConfigurationObjects.CodeGeneration.AlarmClassLanguageModelData LanguageModelData
        {
            get { return _alarmClassLanguageModelData; }
        }

        /// <summary>
        /// Deep duplication gives each copy its own language model data. UpdateGuids replaces the
        /// data outright.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("LanguageModelData")]
        protected PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.AlarmClassLanguageModelData _alarmClassLanguageModelData
            = new CodeGeneration.AlarmClassLanguageModelData();

        #endregion

        #region Font creation (see also IObjectWithFontOptions)

        /// <summary>
        /// Creates a list of fonts required by all alarm class list editors for a PLC configuration.
        /// If more than one editor uses the same font, then the font occurs only once in the list.
        /// </summary>
        /// <param name="alarmClasses">List of objects of type IAlarmClassObject</param>
        /// <param name="iPrimaryProjectHandel">primary project handle</param>
        /// <param name="guidApplication">application guid</param>
        /// <returns>list of required fonts; null, if there is nothing</returns>
        static internal ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions(ICollection<IObject> alarmClasses, int iPrimaryProjectHandel, Guid guidApplication)
        {
            // Used as a set to remove duplicates across classes, so it relies on equality of the
            // font descriptions. Null values are placeholders.
            Dictionary<IAlarmFontDescription, Object> map = new Dictionary<IAlarmFontDescription, Object>();
            foreach (IObject iObj in alarmClasses)
            {
                // Objects that are not AlarmClassObject, such as templates, are skipped.
                AlarmClassObject alarmClass = iObj as AlarmClassObject;
                if (null != alarmClass)
                {
                    ICollection<IAlarmFontDescription> fontColl = alarmClass.GetFontsOfDisplayOptions(iPrimaryProjectHandel, guidApplication);
                    if (null != fontColl)
                    {
                        foreach (IAlarmFontDescription font in fontColl)
                        {
                            Object value = null;
                            if (!map.TryGetValue(font, out value))
                            {
                                map.Add(font, null);
                            }
                        }
                    }
                }
            }
            // Never returns null. With no classes the collection is empty, which differs from the
            // per-class overload.
            return map.Keys;
        }

        /// <summary>
        /// Creates a list of fonts required all display options of this alarm class.
        /// If more than one display option uses the same font,
        /// then the font occurs only once in the list.
        /// </summary>
        /// <param name="iPrimaryProjectHandel">primary project handle</param>
        /// <param name="guidApplication">application guid</param>
        /// <returns>list of required fonts; null, if there is nothing</returns>
        ICollection<IAlarmFontDescription> GetFontsOfDisplayOptions(int iPrimaryProjectHandel, Guid guidApplication)
        {
            List<IAlarmFontDescription> fonts = null;

            Dictionary<IAlarmFontDescription, Object> map = new Dictionary<IAlarmFontDescription, Object>();
            // The default font is always included, so this overload in fact never returns null.
            AlarmClass.AlarmFontDescription stDefaultFont = new AlarmClass.AlarmFontDescription("Arial", 12.0f, 0);
            map.Add(stDefaultFont, null);
            // These four states are the only ones whose display options are checked for fonts and
            // images.
            AlarmState[] alarmStates = 
            {
                AlarmState.ActiveAcknowledged,
                AlarmState.Active,
                AlarmState.WaitingForConfirmation,
                AlarmState.Normal
            };
            foreach (AlarmState eAlarmState in alarmStates)
            {
                IDisplayOptions displayOptions = GetDisplayOptions(eAlarmState);
                if (null != displayOptions)
                {
                    // A display option without a font name adds nothing, leaving the default font
                    // to cover it.
                    if (!String.IsNullOrEmpty(displayOptions.FontName))
                    {
                        AlarmClass.AlarmFontDescription displayOptionFont
                            = new AlarmClass.AlarmFontDescription(displayOptions.FontName, displayOptions.FontSize, (int)displayOptions.Style);
                        if (!map.ContainsKey(displayOptionFont))
                        {
                            map.Add(displayOptionFont, null);
                        }
                    }
                }
            }
            if (0 < map.Count)
            {
                fonts = new List<IAlarmFontDescription>();
                fonts.AddRange(map.Keys);
            }

            return fonts;
        }

        #endregion

        #region Image pool creation (see also IObjectWithImagePools)

        /// <summary>
        /// Retrieves a list of all image pools (and the relevant image items) referenced 
        /// in display options of all given alarm class objects
        /// </summary>
        /// <param name="alarmClasses">List of objects of type IAlarmClassObject</param>
        /// <param name="iPrimaryProjectHandel">primary project handle</param>
        /// <param name="guidApplication">application guid</param>
        /// <returns>list of referenced image pools (including image items); null, if there is nothing</returns>
        static internal ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions(ICollection<IObject> alarmClasses, int iPrimaryProjectHandel, Guid guidApplication)
        {
            // Keyed by pool name, so a pool used by several classes appears once, with the item
            // lists merged into the first entry found.
            Dictionary<String, IReferencedImagePool> map = new Dictionary<String, IReferencedImagePool>();
            foreach (IObject iObj in alarmClasses)
            {
                AlarmClassObject alarmClass = iObj as AlarmClassObject;
                if (null != alarmClass)
                {
                    ICollection<IReferencedImagePool> imagePoolsOfClass = alarmClass.GetImagePoolsReferencedByDisplayOptions(iPrimaryProjectHandel, guidApplication);
                    if (null != imagePoolsOfClass)
                    {
                        IReferencedImagePool imagePoolToFind = null;
                        foreach (IReferencedImagePool imagePool in imagePoolsOfClass)
                        {
                            if (map.TryGetValue(imagePool.ImagePoolName, out imagePoolToFind))
                            {
                                imagePoolToFind.AddItemsIfNotExisting(imagePool);
                            }
                            else
                            {
                                map.Add(imagePool.ImagePoolName, imagePool);
                            }
                        }
                    }
                }
            }
            return map.Values;
        }

        /// <summary>
        /// Retrieves a list of all image pools (and the relevant image items) referenced
        /// in the display options of this alarm class.
        /// </summary>
        /// <param name="iPrimaryProjectHandel">primary project handle</param>
        /// <param name="guidApplication">application guid</param>
        /// <returns>list of referenced image pools (including image items); null, if there is nothing</returns>
        ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions(int iPrimaryProjectHandel, Guid guidApplication)
        {
            List<IReferencedImagePool> imagePools = null;

            // Each distinct bitmap ID is recorded once, with this class as the referencing class.
            Dictionary<String, IAlarmClassObject> idMap = new Dictionary<String, IAlarmClassObject>();
            AlarmState[] alarmStates = 
            {
                AlarmState.ActiveAcknowledged,
                AlarmState.Active,
                AlarmState.WaitingForConfirmation,
                AlarmState.Normal
            };
            foreach (AlarmState eAlarmState in alarmStates)
            {
                IDisplayOptions displayOptions = GetDisplayOptions(eAlarmState);
                if (    null != displayOptions
                     && !String.IsNullOrEmpty(displayOptions.BitmapID)
                     && !idMap.ContainsKey(displayOptions.BitmapID))
                {
                    idMap.Add(displayOptions.BitmapID, this);
                }
            }
            if (0 < idMap.Count)
            {
                Dictionary<String, ElreVia.AlarmConfigurationObjects.AlarmClass.ReferencedImagePool> imagePoolMap = new Dictionary<String, AlarmClass.ReferencedImagePool>();
                List<IObject> allImagePoolObjects
                    = APEnvironment.ObjectMgrUtilities.GetAllObjects(iPrimaryProjectHandel, typeof(IImagePoolObject), guidApplication);
                Dictionary<String, IImagePoolObject> allImagePools = new Dictionary<String, IImagePoolObject>();
                if (null != allImagePoolObjects)
                {
                    foreach (IObject iObj in allImagePoolObjects)
                    {
                        IImagePoolObject imagePool = iObj as IImagePoolObject;
                        // When pools share a name, the first one returned wins.
                        if (null != imagePool && !allImagePools.ContainsKey(imagePool.MetaObject.Name))
                        {
                            allImagePools.Add(imagePool.MetaObject.Name, imagePool);
                        }
                    }
                }
                IImagePoolObject defaultImagePool = null;
                List<IObject> defaultImagePoolObjects
                    = APEnvironment.ObjectMgrUtilities.GetAllObjects(iPrimaryProjectHandel, typeof(IGlobalImagePoolObject));
                // Unqualified IDs resolve to the global pool only if exactly one exists. With zero
                // or several, those IDs are dropped.
                if (null != defaultImagePoolObjects && 1 == defaultImagePoolObjects.Count)
                {
                    defaultImagePool = defaultImagePoolObjects[0] as IImagePoolObject;
                }
                foreach (var imagePoolInfo in idMap)
                {
                    String stImageID = imagePoolInfo.Key;
                    IAlarmClassObject relevantAlarmClass = imagePoolInfo.Value;
                    String stItemsImageID = null;
                    String stImagePoolName = null;
                    IImagePoolObject imagePoolToFind = null;
                    // "Pool.Item" yields 2 parts, and "Item" yields 1 and uses the global pool. An
                    // ID with more than one dot gives 3 or more parts and is ignored.
                    String[] pathImageIDPair = stImageID.Split('.');
                    if (1 == pathImageIDPair.Length)
                    {
                        imagePoolToFind = defaultImagePool;
                        stItemsImageID = stImageID;
                        stImagePoolName = "GlobalImagePool";
                    }
                    else if (2 == pathImageIDPair.Length)
                    {
                        stImagePoolName = pathImageIDPair[0];
                        stItemsImageID = pathImageIDPair[1];
                        allImagePools.TryGetValue(stImagePoolName, out imagePoolToFind);
                    }
                    if (    null != imagePoolToFind
                        && !String.IsNullOrEmpty(stItemsImageID)
                        && !String.IsNullOrEmpty(stImagePoolName))
                    {
                        IImagePoolItem imageItem = imagePoolToFind.GetImagePoolItemFromID(stItemsImageID);
                        if (null != imageItem)
                        {
                            ElreVia.AlarmConfigurationObjects.AlarmClass.ReferencedImagePool referencedImagePool = null;
                            if (!imagePoolMap.TryGetValue(stImagePoolName, out referencedImagePool))
                            {
                                referencedImagePool = new ElreVia.AlarmConfigurationObjects.AlarmClass.ReferencedImagePool(imagePoolToFind);
                                imagePoolMap.Add(stImagePoolName, referencedImagePool);
                            }
                            // An item is recorded only once per pool, even if it is reached
                            // through several states.
                            if (!referencedImagePool.ContainsImage(stItemsImageID))
                            {
                                referencedImagePool.Add(imageItem, relevantAlarmClass);
                            }
                        }
                    }
                }
                if (0 < imagePoolMap.Count)
                {
                    imagePools = new List<IReferencedImagePool>();
                    imagePools.AddRange(imagePoolMap.Values);
                }
            }

            return imagePools;
        }

        #endregion

        #region Methods (public) ................................................

        public override void UpdateGuids()
        {
            // The language model data is reset before the base updates GUIDs, so code data tied to
            // the old identity is discarded.
            _alarmClassLanguageModelData = new CodeGeneration.AlarmClassLanguageModelData();
            base.UpdateGuids();
        }

        public System.Collections.Generic.ICollection<string> DetermineExpressions()
        {
            System.Collections.Generic.List<string> expressions = new List<string>();
            IAlarmNotificationAction[] notificationActions = NotificationActions;
            // Actions are asked in array order, and actions without IHasExpression are skipped.
            if (null != notificationActions && 0 != notificationActions.Length)
            {
                for (int i = 0; i < notificationActions.Length; i++)
                {
                    IHasExpression actionAsExpressionHost = notificationActions[i] as IHasExpression;
                    if (null != actionAsExpressionHost)
                    {
                        expressions.AddRange(actionAsExpressionHost.DetermineExpressions());
                    }
                }
            }
            return expressions;
        }

        #endregion
    }
}
