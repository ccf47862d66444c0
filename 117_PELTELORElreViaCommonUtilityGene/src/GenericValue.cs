/*
 * Keeps a process-wide registry of enum value templates keyed by template GUID, created on first
 * use of Singleton, and resolves resource strings by id. Registering a GUID that is already
 * present keeps the first template and only copies over a non-null localization table.
 */
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    using System;
    using System.Collections;
    using System.Diagnostics;

    internal class EnumTemplateManager
    {
        private static EnumTemplateManager _singleton;
        private Hashtable _htEnums = new Hashtable();

        private EnumTemplateManager()
        { }

        /// <summary>
        /// Returns null for an unknown GUID rather than throwing.
        /// </summary>
        public IEnumValueTemplate Get(Guid guid)
        {
            if (_htEnums.ContainsKey(guid))
            {
                return _htEnums[guid] as IEnumValueTemplate;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true only for a new GUID; a duplicate returns false even when its localization
        /// table was copied.
        /// </summary>
        public bool Add(IEnumValueTemplate template)
        {
            Debug.Assert(!template.TemplateGuid.Equals(Guid.Empty));
            if (!_htEnums.ContainsKey(template.TemplateGuid))
            {
                _htEnums[template.TemplateGuid] = template;
                return true;
            }
            else if (template.LocalizationTable != null)
            {
                (_htEnums[template.TemplateGuid] as IEnumValueTemplate).LocalizationTable = template.LocalizationTable;
            }

            return false;
        }

        public static EnumTemplateManager Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new EnumTemplateManager();
                }
                return _singleton;
            }
        }
    }

    internal abstract class Strings
    {
        // disable default constructor ...
        protected Strings()
        {}

        #region Strings
                    
        /// <summary>
        /// Looks up the id through the engine's resource manager, scoped by the Strings type.
        /// </summary>
        public static string GetString(string id)
        {
            return PELTELOR.ElreVia.CommonUtility.APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), id);
        }

        #endregion
    }
}
