/*
 * Supplies the init data for a table column template element. One shared instance is rebound on
 * every GetInstance call to a new owning visualization GUID and instance name, and those two
 * values are what Identifier and OwningObjectGuid return. All other properties return constants,
 * and SubElementType is taken from the shared TableColumnTemplateSubElementType singleton.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem.Table.TableModel;

namespace PELTELOR.ElreVia.VisualElem.Table
{
    internal sealed class TableColumnTemplateInitData : IVisualElemInitData2
    {
        private Guid _visualizationObjectGuid;
        private string _stInstanceName;

        private static TableColumnTemplateInitData _instance;

        private TableColumnTemplateInitData()
        {
            // singleton
        }

        /// <summary>
        /// Reuses the single instance and overwrites its two fields, so an object returned earlier
        /// shows the new Identifier and OwningObjectGuid after the next call. Read the values
        /// before calling again.
        /// </summary>
        internal static TableColumnTemplateInitData GetInstance(Guid visualizationObjectGuid, string stInstanceName)
        {
            if (_instance == null)
            {
                _instance = new TableColumnTemplateInitData();

            }

            _instance._visualizationObjectGuid = visualizationObjectGuid;
            _instance._stInstanceName = stInstanceName;
            return _instance;
        }


        #region IVisualElemInitData Members

        public string TypeName
        {
            get
            {
                return "VisuFbElemSimple";
            }
        }

        /// <summary>
        /// No signature is supplied; the element type is identified only by the TypeName string.
        /// </summary>
        public ISignature Signature
        {
            get
            {
                return null;
            }
        }
        public string Identifier
        {
            get
            {
                return this._stInstanceName;
            }
        }
        public Guid OwningObjectGuid
        {
            get
            {
                return this._visualizationObjectGuid;
            }
        }
        public bool InitByDefault
        {
            get
            {
                return true;
            }
        }
        public ISubElementType SubElementType
        {
            get
            {
                return TableColumnTemplateSubElementType.GetInstance();
            }
        }
        #endregion
    }
}
