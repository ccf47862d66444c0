/*
 * Labels the parsing stages: the main model is 1 and base models are 2.
 */
namespace Lanrovel.OpcUaModel.InformationModel.Project
{
    internal enum ParserStage
    {
        MainModel = 1,
        BaseModels = 2
    }
}
