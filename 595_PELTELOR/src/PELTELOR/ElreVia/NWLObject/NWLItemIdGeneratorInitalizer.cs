using PELTELOR.ElreVia.Core.Objects;

#if DEBUG
using System.Diagnostics;
#endif

namespace PELTELOR.ElreVia.NWLObject
{
  //==============================================================

  internal class NWLItemIdGeneratorInitalizer : AbstractItemProcessor
  {
    //------------------------------------------------------------

    #region NWLItemVisitor

    public override void Process(INWLItem inwlItem)
    {
      if (inwlItem != null && inwlItem.Id != -1L)
      {
        localIdGenerator.Use(inwlItem.Id);
      }
    }

    public override void ProcessSnippet(ISTSnippet snippet)
    {
      if (snippet == null || snippet.Snippet == null)
      {
        return;
      }

      implObj?.LoadTransientLineInfo(snippet.Snippet.TextDocument, snippet.Id);
      implObj?.ClearTransientLineInfo(snippet.Snippet.TextDocument, snippet.Id);

      snippet.Snippet.TextDocument.SetUniqueIdGenerator(localIdGenerator);

      var td = snippet.Snippet.TextDocument;

      for (var i = 0; i < td.LineCount; i++)
      {
        var id = td.GetLineId(i);

        if (id != -1L)
        {
          localIdGenerator.Use(id);
        }
      }
    }

    #endregion

    //------------------------------------------------------------

    #region Constructor

    public NWLItemIdGeneratorInitalizer(IUniqueIdGenerator idGenerator, NWLImplementationObject implObj)
    {
      localIdGenerator = idGenerator;
      this.implObj = implObj;
    }

    #endregion

    //------------------------------------------------------------

    #region Private

    private readonly IUniqueIdGenerator localIdGenerator;
    private readonly NWLImplementationObject implObj;

    #endregion
  }
}
