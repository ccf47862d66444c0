/*
 * Builds the list of selectable entries for a multiple-selection dialog by reading a constants GVL
 * of the data source. GetSelectableItems resolves the single application stub, finds the object
 * named "<data source>Constants" and checks that it is a GVL. It then looks up that GVL's
 * precompiled signature and finds one array variable whose name is built from the application, the
 * required feature and the dialog type. Each string literal in that array's initializer becomes
 * one DataSourceMultipleSelectionItem. If any lookup fails, the result is an empty list rather
 * than null.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.VisualElem.RendererEditor.Object
{
    internal sealed class DataSourceMultipleSelectionProvider : IMultipleSelectionProvider
    {
        #region Fields
        private string _stDataSource;
        private string _stApplication;
        private string _stRequiredFeature;
        /// <summary>
        /// The type the dialog edits; it decides whether the class list or the group list is read.
        /// </summary>
        private Type _typeForDialog;
        /// <summary>
        /// Only used when it holds exactly one stub, whose project handle and object guid drive
        /// every lookup.
        /// </summary>
        private List<IMetaObjectStub> _mosApplObjects;
        #endregion

        #region Constructor
        internal DataSourceMultipleSelectionProvider(string stDataSource, string stApplication, string stRequiredFeature, Type typeForDialog, List<IMetaObjectStub> mosApplObjects)
        {
            _stDataSource = stDataSource;
            _stApplication = stApplication;
            _stRequiredFeature = stRequiredFeature;
            _typeForDialog = typeForDialog;
            _mosApplObjects = mosApplObjects;
        }
        #endregion

        #region IMultipleSelectionProvider Members

        public ICollection<IMultipleSelectionItem> GetSelectableItems()
        {
            List<IMultipleSelectionItem> selectableItems = new List<IMultipleSelectionItem>();
            // With no stubs or with several, no application can be chosen, so the empty list is
            // returned.
            if (_mosApplObjects != null && 1 == _mosApplObjects.Count)
            {
                IMetaObjectStub mosAppl = _mosApplObjects[0];
                // For example, the data source "Machine" gives the GVL name "MachineConstants".
                string stGVLName = string.Format("{0}Constants", _stDataSource);
                Guid[] DataSourceGVLGuid = APEnvironment.ObjectMgr.GetAllObjects(mosAppl.ProjectHandle, stGVLName);
                // A missing or ambiguous name (zero or several matches) leaves the list empty.
                if (DataSourceGVLGuid != null && 1 == DataSourceGVLGuid.Length)
                {
                    IMetaObject DataSourceGVL = APEnvironment.ObjectMgr.GetObjectToRead(mosAppl.ProjectHandle, DataSourceGVLGuid[0]);
                    Type type = DataSourceGVL.Object.GetType();
                    if (typeof(IGVLObject).IsAssignableFrom(type))
                    {
                        // The precompile context of the application supplies the declared
                        // variables of the GVL.
                        ISignature[] signAlarmConstants = APEnvironment.LanguageModelMgr.GetPrecompileContext(mosAppl.ObjectGuid).FindSignature(stGVLName);
                        if (signAlarmConstants != null && 1 == signAlarmConstants.Length)
                        {
                            string stEntryPoint = string.Empty;
                            // Any feature other than "Alarms" leaves the entry-point part of the
                            // name empty.
                            if (_stRequiredFeature == "Alarms")
                            {
                                stEntryPoint = "AlarmConfiguration";
                            }
                            // A dialog type that is neither an alarm class nor an alarm group
                            // leaves this part empty.
                            string stClassOrGroup = string.Empty;
                            if (typeof(IAlarmClassObject).IsAssignableFrom(_typeForDialog))
                            {
                                stClassOrGroup = "AlarmClasses";
                            }
                            else if (typeof(IAlarmGroupObject).IsAssignableFrom(_typeForDialog))
                            {
                                stClassOrGroup = "AlarmGroups";
                            }
                            // For example, application "App", feature "Alarms" and a class dialog
                            // give "App__AlarmConfiguration__AlarmClasses"; with another feature
                            // this becomes "App____AlarmClasses".
                            string stVariableForCompare = string.Format("{0}__{1}__{2}", _stApplication, stEntryPoint, stClassOrGroup);
                            bool bEqual = false;
                         
                            IVariable[] allVariables = signAlarmConstants[0].All;
                            int iVariable = 0;
                            // Linear search that stops at the first match; iVariable stays on the
                            // matching index for the read below.
                            while (false == bEqual && iVariable < allVariables.Length)
                            {
                                // Names are compared without regard to case, so
                                // "app__alarmconfiguration__alarmclasses" also matches.
                                bEqual = stVariableForCompare.Equals(allVariables[iVariable].OrgName, StringComparison.InvariantCultureIgnoreCase);
                                if (false == bEqual)
                                {
                                    iVariable++;
                                }
                            }
                            if (bEqual)
                            {
                                // The matched variable's initializer is read as an array
                                // initialization, and its elements are the candidate entries.
                                IExpression[] initValues = (allVariables[iVariable].Initial as IArrayInitialization).InitValues;
                                if (initValues != null)
                                {
                                    for (iVariable = 0; iVariable < initValues.Length; iVariable++)
                                    {
                                        // Elements that are not literals are skipped, so the list
                                        // may be shorter than the array.
                                        ILiteralExpression literalExpression = initValues[iVariable] as ILiteralExpression;
                                        if (literalExpression != null)
                                        {
                                            selectableItems.Add(new DataSourceMultipleSelectionItem(literalExpression.StringValue));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return selectableItems; 
        }
        #endregion
    }
}
