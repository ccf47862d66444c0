/*
 * Parses a small symbol configuration and checks lookups by dotted path. GVL.x resolves to the IEC
 * name of its type, GVL.s counts as a structure while GVL.x does not, and the unknown path GVL.y
 * gives null from FindItem.
 */
using DataSource.SymbolConfiguration.Persistence;
using Lanrovel.OpcUaModel.SymbolConfiguration.Project;
using Xunit;

public class SymbolConfigurationProjectTests
{
    [Fact]
    public void SymbolPathsResolveToTheirTypes()
    {
        const string xml = "<Symbolconfiguration>"
            + "<TypeList><TypeSimple name=\"T_INT\" size=\"2\" typeclass=\"Int\" iecname=\"INT\" />"
            + "<TypeUserDef name=\"T_ST\" pouclass=\"STRUCTURE\"><UserDefElement iecname=\"a\" type=\"T_INT\" /></TypeUserDef></TypeList>"
            + "<NodeList><Node name=\"GVL\"><Node name=\"x\" type=\"T_INT\" access=\"ReadWrite\" /><Node name=\"s\" type=\"T_ST\" /></Node></NodeList>"
            + "</Symbolconfiguration>";
        var project = new SymbolConfigurationProject(new SymbolConfigurationPersistence().Import(xml));

        // GetIecType returns the iecname attribute INT, not the type name T_INT.
        Assert.Equal("INT", project.GetIecType("GVL.x"));
        Assert.True(project.IsStructOrUnion("GVL.s"));
        Assert.False(project.IsStructOrUnion("GVL.x"));
        Assert.Null(project.FindItem("GVL.y"));
    }
}
