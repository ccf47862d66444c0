// The ladder object library's services that the ladder editor (587) takes from the host through its dependency bag
// and hands out through its APEnvironment; declared by no part. Written from those callers (the editor, its control,
// commands and diff viewer).
namespace PELTELOR.ELREVIA.LadderObject.Layout {
    /// <summary>Lays out a ladder network for the editor's view (LayoutService in LadderLayoutService.cs).</summary>
    public interface ILayoutService {
        Elements.ILayoutElementBase GetLayout(LadderDataModel dataModel, Identification.IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            Diff.IMods mods, Options.LayoutOptions options, ILocus locus, string editorId, ILocus onlineLocus);

        Elements.ILayoutElementBase GetLayout(LadderDataModel dataModel, Identification.IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            Diff.IMods mods, Options.LayoutOptions options, ILocus locus, string editorId, ILocus onlineLocus, bool editable);

        Elements.ILayoutElementBase GetLayout(LadderDataModel dataModel, Identification.IIdentificationModel identificationModel, ITextMeasurementService textMeasurement,
            Options.LayoutOptions options, LadderDataModel previousDataModel, Elements.ILayoutElementBase previousLayout, ILocus locus, string editorId);

        System.Collections.Generic.IEnumerable<Elements.ILayoutElementBase> Find(Elements.ILayoutElementBase layout, float x, float y);

        System.Collections.Generic.IEnumerable<Elements.ILayoutElementBase> FindAbsolute(Elements.ILayoutElementBase layout, float x, float y, out float absX, out float absY);

        System.Collections.Generic.IEnumerable<Elements.ILayoutElementBase> Find(Elements.ILayoutElementBase layout, Identification.ILadderPath[] paths, bool withDescendants,
            out System.Collections.Generic.IDictionary<Elements.ILayoutElementBase, FloatPair> positions);

        Identification.ILadderPath GetPathOfNextNavigationElement(Identification.IIdentificationModel identificationModel, Parameter.NavigationParams navigationParams,
            out Identification.ILadderPath newSelectedPath, out bool changeObject, out bool endOfObject);
    }

    /// <summary>Holds the data of a selection that spans several layout elements.</summary>
    public interface ICompoundSelectionDataService {
        /// <summary>The selected elements of the network in the order they stand in it, without those inside another selected one.</summary>
        ILadderElement[] CreateOrderedCompoundElements(ILadderElement[] elements, Identification.IIdentificationModel identificationModel, string networkId);
    }
}

namespace PELTELOR.ELREVIA.LadderObject.LanguageModel {
    /// <summary>Builds the expressions that the editor monitors online.</summary>
    public interface IMonitoringExpressionService {
        LanguageModelServiceParams CreateMonitoringServiceParams(ILocus locus, LanguageModelParams languageModelParams, string ownerObjectName);

        /// <summary>The expression each operand of the network reads or writes, by the operand's path.</summary>
        System.Collections.Generic.IDictionary<Identification.ILadderPath, string> GetExpressions(Network network, Identification.IIdentificationModel identificationModel,
            LanguageModelServiceParams serviceParams);
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Modification {
    /// <summary>The modification service in the form the ladder editor asks for.</summary>
    public interface IModificationService3 : IModificationService2 {
        /// <summary>Inserts the elements after the selected element (or before the drop path); null where nothing can take them.</summary>
        ModificationPromise Insert(ILadderElement[] elements, EditorState state);

        /// <summary>Inserts the networks after the selected network (or before the drop path's network).</summary>
        ModificationPromise Insert(Network[] networks, EditorState state);

        /// <summary>Deletes the selected elements and networks; null where nothing is selected.</summary>
        ModificationPromise Delete(EditorState state);

        /// <summary>Applies the command to the selected elements; null where it applies to none of them.</summary>
        ModificationPromise ExecuteCommand(ModificationCommand command, EditorState state, string[] args = null);

        /// <summary>Sets the whole text the state's path (or else its first selected path) names.</summary>
        ModificationPromise ChangeText(string text, EditorState state);

        /// <summary>Replaces the span of the text the state's path (or else its first selected path) names.</summary>
        ModificationPromise ChangeText(int offset, int length, string replacement, EditorState state);
    }
}
