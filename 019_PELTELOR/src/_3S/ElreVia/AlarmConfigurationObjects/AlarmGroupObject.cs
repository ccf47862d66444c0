/*
 * An alarm group object that supplies its language model through AlarmGroupSTCodeGenerator. Both
 * language model interfaces go through DoGetLanguageModel. GetLanguageModel2 passes a fresh list
 * for the generator to fill with code tables, while GetLanguageModel passes null. PutLanguageModel
 * hands the object to the language model manager only when _metaObject is set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{21F4ED1D-EC95-4666-820E-4ABF64D93D6B}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmGroupObject : AbstractAlarmGroupObject, ILanguageModelProvider3, ILanguageModelProvider2, ILanguageModelProvider, IHasExpression
    {
        public override Guid Namespace
        {
            get { return Guids.ALARM_GROUP_NAMESPACE; }
        }

        #region ILanguageModelProvider2

        /// <summary>
        /// ILanguageModelProvider2 implementation
        /// </summary>
        public string GetLanguageModel2(out List<List<string>> codeTables)
        {
            // A new list is made on each call, so callers always get a non-null codeTables out
            // parameter, even if the generator adds nothing.
            codeTables = new List<List<string>>();
            return DoGetLanguageModel(codeTables);
        }

        #endregion

        #region ILanguageModelProvider

        public bool NeedsContextForLanguageModelProvision
        {
            get { return false; }
        }

        public string GetLanguageModel()
        {
            return DoGetLanguageModel(null);
        }

        internal void PutLanguageModel()
        {
            // Without a meta object the manager is never called, so this method does nothing.
            if (_metaObject != null)
            {
                APEnvironment.LanguageModelMgr.PutLanguageModel(this,
                                                                false);
            }
        }
        #endregion

        string DoGetLanguageModel(List<List<string>> codeTables)
        {
            // A new generator is built for every request, so no generator state carries over
            // between calls.
            var languageModel = new AlarmGroupSTCodeGenerator(this).GetLanguageModel(codeTables);
            return languageModel;
        }
    }
}
