/*
 * Item-processing contract with a Finished flag; the extended form also accepts ST snippets.
 */
namespace PELTELOR.ElreVia.NWLObject
{
    public interface IItemProcessor
    {
        void Process(INWLItem inwlItem);
        bool Finished { get; }
    }

    public interface IItemProcessor2 : IItemProcessor
    {
        void ProcessSnippet(ISTSnippet snippet);
    }
}
