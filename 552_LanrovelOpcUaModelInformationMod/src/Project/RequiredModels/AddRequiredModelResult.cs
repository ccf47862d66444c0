/*
 * The outcomes of adding a required model. Added and AlreadyAdded are aliases that share the
 * values of Succeeded and SomeOrNewerVersionAlreadyExists, so each pair compares equal.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project.RequiredModels
{
    public enum AddRequiredModelResult
    {
        Succeeded,
        InvalidModelFilePath,
        ModelFileDoesNotExist,
        CanNotLoadProvidedModel,
        SomeOrNewerVersionAlreadyExists,
        FailedToAdd,
        // The names the mapping editor back end (550) handles.
        Added = Succeeded,
        AlreadyAdded = SomeOrNewerVersionAlreadyExists,
        MainUriNotExists,
        RequiredModelUriAddedTwiceButWithDifferentUris,
        RequiredModelAlreadyAddedInProject,
        NoModelOwnerHasBeenAddedSuccessful
    }
}
