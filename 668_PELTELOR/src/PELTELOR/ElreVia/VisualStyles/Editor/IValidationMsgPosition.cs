// Written from its users in the style editor (no part declares it); internal to the styles' assembly, so it stays
// here, while the public style contracts (Contracts.cs) compile in the visual object's project.
namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    /// <summary>Where in the style model a validation message points to.</summary>
    internal interface IValidationMsgPosition
    {
    }
}
