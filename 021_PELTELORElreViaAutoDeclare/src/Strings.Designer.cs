namespace PELTELOR.ElreVia.AutoDeclare;

[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[System.Diagnostics.DebuggerNonUserCode]
internal class Strings
{
    private static System.Resources.ResourceManager resourceMan;

    private static System.Globalization.CultureInfo resourceCulture;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal Strings() { }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if ((resourceMan == null))
            {
                var temp = new System.Resources.ResourceManager("PELTELOR.ElreVia.AutoDeclare.Strings", typeof(Strings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }

    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static System.Globalization.CultureInfo Culture
    {
        get => resourceCulture;
        set => resourceCulture = value;
    }

    internal static string AddObject => ResourceManager.GetString("AddObject", resourceCulture);

    internal static string AutoDeclareCommandDescription => ResourceManager.GetString("AutoDeclareCommandDescription", resourceCulture);

    internal static string AutoDeclareCommandName => ResourceManager.GetString("AutoDeclareCommandName", resourceCulture);

    internal static string AutoDeclareSmartTagName => ResourceManager.GetString("AutoDeclareSmartTagName", resourceCulture);

    internal static string BaseTypeExpected => ResourceManager.GetString("BaseTypeExpected", resourceCulture);

    internal static string Comment => ResourceManager.GetString("Comment", resourceCulture);

    internal static string ConfiguredFB_InitParameters_Info => ResourceManager.GetString("ConfiguredFB_InitParameters_Info", resourceCulture);

    internal static string ConfigureFB_InitParameters_Error => ResourceManager.GetString("ConfigureFB_InitParameters_Error", resourceCulture);

    internal static string CreateObject => ResourceManager.GetString("CreateObject", resourceCulture);

    internal static string Datatype => ResourceManager.GetString("Datatype", resourceCulture);

    internal static string DeclareInstanceVarInParentSmartTagName => ResourceManager.GetString("DeclareInstanceVarInParentSmartTagName", resourceCulture);

    internal static string DeclareInstanceVarSmartTagName => ResourceManager.GetString("DeclareInstanceVarSmartTagName", resourceCulture);

    internal static string DeclareStructureMemberSmartTagName => ResourceManager.GetString("DeclareStructureMemberSmartTagName", resourceCulture);

    internal static string DeclareVarInputSmartTagName => ResourceManager.GetString("DeclareVarInputSmartTagName", resourceCulture);

    internal static string DeclareVarLocalInParentSmartTagName => ResourceManager.GetString("DeclareVarLocalInParentSmartTagName", resourceCulture);

    internal static string DeclareVarLocalSmartTagName => ResourceManager.GetString("DeclareVarLocalSmartTagName", resourceCulture);

    internal static string EmptyFB_InitParameterFound_Error => ResourceManager.GetString("EmptyFB_InitParameterFound_Error", resourceCulture);

    internal static string Expression => ResourceManager.GetString("Expression", resourceCulture);

    internal static string IncompatibleObjectSelected => ResourceManager.GetString("IncompatibleObjectSelected", resourceCulture);

    internal static string InitValue => ResourceManager.GetString("InitValue", resourceCulture);

    internal static string InvalidExpression => ResourceManager.GetString("InvalidExpression", resourceCulture);

    internal static string LowerBoundExpected => ResourceManager.GetString("LowerBoundExpected", resourceCulture);

    internal static string NoObjectSelected => ResourceManager.GetString("NoObjectSelected", resourceCulture);

    internal static string NothingToAutoDeclare => ResourceManager.GetString("NothingToAutoDeclare", resourceCulture);

    internal static string Parameter => ResourceManager.GetString("Parameter", resourceCulture);

    internal static string POUTypeFunctionBlock => ResourceManager.GetString("POUTypeFunctionBlock", resourceCulture);

    internal static string POUTypeProgram => ResourceManager.GetString("POUTypeProgram", resourceCulture);

    internal static string RemainingValue => ResourceManager.GetString("RemainingValue", resourceCulture);

    internal static string RemainingValues => ResourceManager.GetString("RemainingValues", resourceCulture);

    internal static string UpperBoundExpected => ResourceManager.GetString("UpperBoundExpected", resourceCulture);
}
