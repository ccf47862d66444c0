// Pieces of this part that its files name and no part declares, written from their callers.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The language-model data a notifiable stores (AbstractNotifiable's "LanguageModelData"); it holds no ids of
    /// its own, as nothing reads one from it, and a guid update replaces it with a new one.
    /// </summary>
    [TypeGuid("{6D0C2F54-5B8E-4B7A-9E63-2C1A7F4E4702}")]
    [StorageVersion("3.4.3.0")]
    sealed class AbstractNotifableLanguageModelData : GenericObject2
    {
    }

    /// <summary>
    /// The storage version and type guids of the observation kinds that name them through a constant.
    /// </summary>
    internal static class Constants
    {
        internal const string VERSION_3_4_3_0 = "3.4.3.0";

        // No part gives these two type guids: our own, fixed, as a type guid must stay.
        internal const string CHANGE_OBSERVATION_GUID = "{6D0C2F54-5B8E-4B7A-9E63-2C1A7F4E4700}";

        internal const string EVENT_OBSERVATION_GUID = "{6D0C2F54-5B8E-4B7A-9E63-2C1A7F4E4701}";
    }
}

// Namespaces of this part that its files open with a using line and whose types are in no part.
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Properties { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Online { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Licensing { internal static class NamespaceDoc { } }
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions { internal static class NamespaceDoc { } }
