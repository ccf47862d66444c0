// The ladder object library's services that the ladder editor (587) takes from the host through its dependency bag
// and hands out through its APEnvironment; declared by no part. Written from those callers: the editor's files that
// call their members are not built yet (587's OutForNow.props), so no member is written here.
namespace PELTELOR.ELREVIA.LadderObject.Layout {
    /// <summary>Lays out a ladder network for the editor's view.</summary>
    public interface ILayoutService {
    }

    /// <summary>Holds the data of a selection that spans several layout elements.</summary>
    public interface ICompoundSelectionDataService {
    }
}

namespace PELTELOR.ELREVIA.LadderObject.LanguageModel {
    /// <summary>Builds the expressions that the editor monitors online.</summary>
    public interface IMonitoringExpressionService {
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Modification {
    /// <summary>The modification service in the form the ladder editor asks for.</summary>
    public interface IModificationService3 : IModificationService2 {
    }
}
