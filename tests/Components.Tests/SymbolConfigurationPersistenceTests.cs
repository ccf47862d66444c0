/*
 * Imports a small symbol configuration. It checks that a simple type, a structure type and nested
 * nodes with their access and comment are read. The test then exports the result and imports it
 * again, checking that node names and type kinds survive the round trip.
 */
using System.Linq;
using DataSource.SymbolConfiguration.Persistence;
using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;
using Xunit;

public class SymbolConfigurationPersistenceTests
{
    [Fact]
    public void ImportReadsTypesAndNestedNodesAndExportWritesThemBack()
    {
        const string xml = "<Symbolconfiguration>"
            + "<TypeList><TypeSimple name=\"T_INT\" size=\"2\" typeclass=\"Int\" iecname=\"INT\" />"
            + "<TypeUserDef name=\"T_ST\" pouclass=\"STRUCTURE\"><UserDefElement iecname=\"a\" type=\"T_INT\" /></TypeUserDef></TypeList>"
            + "<NodeList><Node name=\"GVL\"><Node name=\"x\" type=\"T_INT\" access=\"ReadWrite\"><Comment>speed</Comment></Node></Node></NodeList>"
            + "</Symbolconfiguration>";
        var persistence = new SymbolConfigurationPersistence();

        Symbolconfiguration configuration = persistence.Import(xml);

        // TypeList holds both kinds of type in document order. Index 0 is therefore the simple
        // type and index 1 the structure, which needs a cast to reach its element.
        Assert.Equal("INT", ((TypeSimple)configuration.TypeList[0]).iecname);
        Assert.Equal("T_INT", ((TypeUserDef)configuration.TypeList[1]).UserDefElement.Single().type);
        // Node1 holds the child nodes: the single GVL node contains the single variable x.
        Node x = configuration.NodeList.Single().Node1.Single();
        Assert.Equal("ReadWrite", x.access);
        Assert.Equal("speed", x.Comment.Single().Value);

        Symbolconfiguration again = persistence.Import(persistence.Export(configuration));
        Assert.Equal("x", again.NodeList[0].Node1[0].name);
        Assert.IsType<TypeUserDef>(again.TypeList[1]);
    }
}
