/*
 * Holds the language-model data object of a notifiable alarm item in one field, which is
 * deep-duplicated and serialized as "LanguageModelData". The LanguageModelData property hands out
 * that same instance, and UpdateGuids replaces it with a fresh one.
 */
using PELTELOR.ElreVia.AlarmConfigurationObjects.Properties;							
using PELTELOR.ElreVia.Core.Messages;										
using PELTELOR.ElreVia.Utilities;											
using PELTELOR.ElreVia.Core;													
using PELTELOR.ElreVia.Core.Objects;											
using PELTELOR.ElreVia.Core.Reporting;										
using PELTELOR.ElreVia.Core.LanguageModel;									
using PELTELOR.ElreVia.Core.Controls;											
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;
using PELTELOR.ElreVia.Core.LanguageModel.LanguageEntities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    abstract class AbstractNotifiable : GenericObject2, IUpdateableGuids
    {
        /// <summary>
        /// Deep duplication gives each copied object its own data instance. The field has no
        /// initializer here, so it stays null until something assigns it.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Deep)]
        [StorageVersionAttribute("3.4.3.0")]
        [DefaultSerialization("LanguageModelData")]
        protected AbstractNotifableLanguageModelData _abstractNotifableLanguageModelData;

        /// <summary>
        /// Accessor to the <see cref="AbstractNotifableLanguageModelData"/>, the variables storage for this object.
        /// </summary>
        internal AbstractNotifableLanguageModelData LanguageModelData
        {
            get { return _abstractNotifableLanguageModelData; }
        }

        #region UpdateGuids
        /// <summary>
        /// update the internal Guids
        /// </summary>
        public void UpdateGuids()
        {
            // Any reference obtained earlier through LanguageModelData keeps pointing at the
            // discarded instance, and its contents are not carried over.
            _abstractNotifableLanguageModelData = new AbstractNotifableLanguageModelData();
        }

        #endregion
    }
}
