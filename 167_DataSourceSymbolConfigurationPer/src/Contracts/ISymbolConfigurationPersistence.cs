using DataSource.SymbolConfiguration.Persistence.Interface.SerializationModel;

namespace DataSource.SymbolConfiguration.Persistence.Contracts
{
    /// <summary>
    /// Writes a symbol configuration to XML text and reads it back.
    /// </summary>
    public interface ISymbolConfigurationPersistence
    {
        string Export(Symbolconfiguration symbolConfiguration);

        Symbolconfiguration Import(string symbolConfiguration);
    }
}
