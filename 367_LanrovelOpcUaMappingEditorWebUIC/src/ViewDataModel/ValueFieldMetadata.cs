/*
 * Value-editor setup: the fields to show, and a null flag with its own disable switch.
 */
using System.ComponentModel.DataAnnotations;

namespace Lanrovel.OpcUaMappingEditor.WebUI.Contracts.ViewDataModel
{
    public class ValueFieldMetadata
    {
        public bool IsValueNull { get; set; }
        public bool IsValueNullDisabled { get; set; }
        public FieldInfo[] ValueFields { get; set; }
    }
}
