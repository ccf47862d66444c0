/*
 * String constants for generated code. The first class holds dotted member paths into array and
 * subrange structures, such as "m_ArraySubRange.iEndIndex", which reaches a member of a member.
 * The second class holds one method name. Public const values are copied into compiled callers, so
 * a change takes effect only after those callers are rebuilt.
 */
namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  public static class ArrayDefinitionElementInitializationConsts
  {
    public const string ARRAY_VAR_TYPE_MEMBER = "m_DataArrayType.dwVarType";
    public const string ARRAY_START_INDEX_MEMBER = "m_DataArrayType.iStartIndex";
    public const string ARRAY_END_INDEX_MEMBER = "m_DataArrayType.iEndIndex";
    public const string ARRAY_VAR_AS_STRING = "m_DataArrayVarName";
    public const string ARRAY_VAR_TYPE_AS_STRING_MEMBER = "m_DataArrayTypeAsString";
    public const string SUBRANGE_BSUBRANGE = "m_ArraySubRange.bSubRange";
    public const string SUBRANGE_STARTINDEX = "m_ArraySubRange.iStartIndex";
    public const string SUBRANGE_ENDINDEX = "m_ArraySubRange.iEndIndex";
  }

  public static class ComplexElementInitializationConsts
  {
    public const string ELEMENT_CALL_METHOD = "ElementCall";
  }
}
