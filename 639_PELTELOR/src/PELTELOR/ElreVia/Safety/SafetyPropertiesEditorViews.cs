// Written from their callers: the properties views the safety properties view factory hands out for a safety
// application, an external safety POU and a logical device. They are the existing safety properties views (the code
// object's and the POU's) under the names the factory gives them.
namespace PELTELOR.ElreVia.Safety
{
    public class SafetyAppPropertiesEditorView : SafetyPropertiesEditorView
    {
    }

    public class SafetyExternalPOUPropertiesEditorView : SafetyPOUPropertiesEditorView
    {
    }

    public class SafetyLogicalPropertiesEditorView : SafetyPropertiesEditorView
    {
    }
}
