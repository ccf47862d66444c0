namespace PELTELOR.ElreVia.CFCObject
{
    // The CFC model interfaces that the files of this assembly name, declared by no part. No built
    // caller uses a member of them, so they stand here as empty interfaces.

    [Core.Components.ReleasedInterface]
    public interface ICFCItem
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCElement : ICFCItem
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCConnection : ICFCItem
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCImplementationObject
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCConnectionPathTable
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCLanguageModelBuilder
    {
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCLanguageModelBuilder4 : ICFCLanguageModelBuilder
    {
    }
}
