/*
 * Holds a type name and a library id, fixed at construction; the collector fills them from a
 * signature's name and library path and stores the pair per alarm group template for later key
 * lookups.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.Utilities
{
    using PELTELOR.ElreVia.Core.Components;

    [TypeGuid("{D8341262-B1A0-4BB5-B149-03B284B456D4}")]
    public class AlarmGroupTemplateObjectTypeDefinition : IAlarmGroupTemplateObjectTypeDefinition
    {
        private readonly string _typeName;

        private readonly string _libraryId;

        /// <summary>
        /// Leaves both values null.
        /// </summary>
        public AlarmGroupTemplateObjectTypeDefinition()
        {
        }

        public AlarmGroupTemplateObjectTypeDefinition(string typeName, string libraryId)
        {
            _typeName = typeName;
            _libraryId = libraryId;
        }

        public string TypeName => _typeName;

        public string LybrarieId => _libraryId;
    }
}
