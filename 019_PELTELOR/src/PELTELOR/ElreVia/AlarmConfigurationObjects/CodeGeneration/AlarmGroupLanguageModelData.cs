using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Mit dieser Klasse wird das alte Objekt abgebildet welches benutzt wurde um die Sprachelemente für einen AlarmGruppe zu generieren.
    /// </summary>
    [TypeGuid("{FEEE3291-FC4A-4055-B9B9-C248CC08B59C}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmGroupLanguageModelData : GenericObject2
    {
        /// <summary>
        /// Field initializers run before any constructor body, so this id exists as soon as the
        /// object does. No member of this class assigns it again, and the same holds for every
        /// field below.
        /// </summary>
        [DefaultSerialization("FbInstanceGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbInstanceGuid = Guid.NewGuid();
        /// <summary>
        /// The getter returns the stored field directly and does no lookup or generation of its
        /// own, like every accessor in this class.
        /// </summary>
        internal Guid FbInstanceGuid
        {
            get { return _fbInstanceGuid; }
        }

        [DefaultSerialization("IsDeactivatedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodIsDeactivatedGuid = Guid.NewGuid();
        /// <summary>
        /// The Obsolete attribute has no error flag, so callers still compile but get a warning.
        /// The LT_3_5_1_0 suffix pairs this property with the GE_3_5_1_0 one below, and both values
        /// live side by side in every instance.
        /// </summary>
        [Obsolete("Do not use! Replaced by MethodIsDeactivatedGuid_GE_3_5_1_0")]
        internal Guid MethodIsDeactivatedGuid_LT_3_5_1_0
        {
            get { return _methodIsDeactivatedGuid; }
        }

        [DefaultSerialization("AlarmgroupIsDeactivatedGuid")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodIsDeactivatedGuid_GE_3_5_1_0 = Guid.NewGuid();
        internal Guid MethodIsDeactivatedGuid_GE_3_5_1_0
        {
            get { return _methodIsDeactivatedGuid_GE_3_5_1_0; }
        }

        [DefaultSerialization("GetAlarms")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetAlarmsGuid = Guid.NewGuid();
        internal Guid MethodGetAlarmsGuid
        {
            get { return _methodGetAlarmsGuid; }
        }

        [DefaultSerialization("GetEvents")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetEventsGuid = Guid.NewGuid();
        internal Guid MethodGetEventsGuid
        {
            get { return _methodGetEventsGuid; }
        }

        /// <summary>
        /// This key string, like those of the evaluator, deactivator and value-provider fields, is
        /// used exactly as written in the attribute. Any change to it makes it a different key.
        /// </summary>
        [DefaultSerialization("ExprEvaluatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbExprEvaluatorGuid = Guid.NewGuid();
        internal Guid ExpressionEvaluatorGuid
        {
            get { return _fbExprEvaluatorGuid; }
        }

        [DefaultSerialization("ChangeEvaluatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbChangeEvaluatorGuid = Guid.NewGuid();
        internal Guid ChangeEvaluatorGuid
        {
            get { return _fbChangeEvaluatorGuid; }
        }

        [DefaultSerialization("IsTrueGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodIsTrueGuid = Guid.NewGuid();
        internal Guid MethodIsTrueGuid
        {
            get { return _methodIsTrueGuid; }
        }

        [DefaultSerialization("DeactivatorGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbDeactivatorGuid = Guid.NewGuid();
        internal Guid DeactivatorGuid
        {
            get { return _fbDeactivatorGuid; }
        }

        [DefaultSerialization("HasChangedGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodHasChangedGuid = Guid.NewGuid();
        internal Guid MethodHasChangedGuid
        {
            get { return _methodHasChangedGuid; }
        }

        [DefaultSerialization("DeactivatorIsDeactivatedGuid")]
        [StorageVersion("3.5.1.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodDeactivatorIsDeactivatedGuid_GE_3_5_1_0 = Guid.NewGuid();
        internal Guid DeactivatorMethodIsDeactivatedGuid_GE_3_5_1_0
        {
            get { return _methodDeactivatorIsDeactivatedGuid_GE_3_5_1_0; }
        }

        [DefaultSerialization("SetActiveAlarmGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodSetActiveAlarmGuid = Guid.NewGuid();
        internal Guid MethodSetActiveAlarmGuid
        {
            get { return _methodSetActiveAlarmGuid; }
        }

        [DefaultSerialization("SetActiveAlarmCountGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodSetActiveAlarmCountGuid = Guid.NewGuid();
        internal Guid MethodSetActiveAlarmCountGuid
        {
            get { return _methodSetActiveAlarmCountGuid; }
        }

        [DefaultSerialization("GetValueProviderGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetValueProviderGuid = Guid.NewGuid();
        internal Guid MethodGetValueProviderGuid
        {
            get { return _methodGetValueProviderGuid; }
        }

        [DefaultSerialization("GetTextListNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetTextListNameGuid = Guid.NewGuid();
        internal Guid MethodGetTextListNameGuid
        {
            get { return _methodGetTextListNameGuid; }
        }

        [DefaultSerialization("ValueProviderGuid ")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbValueProviderGuid = Guid.NewGuid();
        internal Guid ValueProviderGuid
        {
            get { return _fbValueProviderGuid; }
        }

        [DefaultSerialization("GetValueGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetValueGuid = Guid.NewGuid();
        internal Guid MethodGetValueGuid
        {
            get { return _methodGetValueGuid; }
        }

        [DefaultSerialization("RaiseEventGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodRaiseEventGuid = Guid.NewGuid();
        internal Guid MethodRaiseEventGuid
        {
            get { return _methodRaiseEventGuid; }
        }

        [DefaultSerialization("GetNameGuid")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetNameGuid = Guid.NewGuid();
        internal Guid MethodGetNameGuid
        {
            get { return _methodGetNameGuid; }
        }

        [DefaultSerialization("GetInternalIDGuid")]
        [StorageVersion("3.4.4.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetInternalIDGuid = Guid.NewGuid();
        internal Guid MethodGetInternalIDGuid
        {
            get { return _methodGetInternalIDGuid; }
        }

        [DefaultSerialization("GetStringIDGuid")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetStringIDGuid = Guid.NewGuid();
        internal Guid MethodGetStringIDGuid
        {
            get { return _methodGetStringIDGuid; }
        }

        [DefaultSerialization("AlarmIDEnumGuid")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _alarmIDEnumGuid = Guid.NewGuid();
        internal Guid AlarmIDEnumGuid
        {
            get { return _alarmIDEnumGuid; }
        }

        [DefaultSerialization("FB_InitGuid")]
        [StorageVersion("3.5.6.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodFB_InitGuid = Guid.NewGuid();
        internal Guid MethodFB_InitGuid
        {
            get { return _methodFB_InitGuid; }
        }

        [DefaultSerialization("FB_ReinitGuid")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodFB_ReinitGuid = Guid.NewGuid();
        internal Guid MethodFB_ReinitGuid
        {
            get { return _methodFB_ReinitGuid; }
        }

        [DefaultSerialization("InhibitOnlineChangeGuid")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _fbInhibitOnlineChangeGuid = Guid.NewGuid();
        internal Guid InhibitOnlineChangeGuid
        {
            get { return _fbInhibitOnlineChangeGuid; }
        }

        /// <summary>
        /// The key is the reserved slot "GuidReservedPouMethod0", while the field and property use
        /// a descriptive name. A search by key therefore finds this member only under the slot
        /// name.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod0")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetTextIDGuid = Guid.NewGuid();
        internal Guid MethodGetTextIDGuid
        {
            get { return _methodGetTextIDGuid; }
        }

        [DefaultSerialization("GetTextListName2Guid")]
        [StorageVersion("4.5.0.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _DontUseMethodGetTextListName2Guid = Guid.NewGuid();

        /// <summary>
        /// Slot 1 of the reserved keys is exposed under a descriptive name, in the same way as slot
        /// 0 above.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod1")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodGetStringID2Guid = Guid.NewGuid();
        internal Guid MethodGetStringID2Guid
        {
            get { return _methodGetStringID2Guid; }
        }

        /// <summary>
        /// Slot 2 likewise keeps its reserved key behind a descriptive field and property name.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod2")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _methodRaiseEvent2Guid = Guid.NewGuid();
        internal Guid MethodRaiseEvent2Guid
        {
            get { return _methodRaiseEvent2Guid; }
        }

        /// <summary>
        /// Slots 3 to 10 keep the reserved key as well as a matching field name and have no getter.
        /// The three slots above show how a slot is put into use: the key stays, while the field is
        /// renamed and given a property.
        /// </summary>
        [DefaultSerialization("GuidReservedPouMethod3")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod3 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod4")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod4 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod5")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod5 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod6")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod6 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod7")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod7 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod8")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod8 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod9")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod9 = Guid.NewGuid();

        [DefaultSerialization("GuidReservedPouMethod10")]
        [StorageVersion("3.5.8.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.Reset)]
        private Guid _guidReservedPouMethod10 = Guid.NewGuid();
    }
}
