using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.CFCObject
{
    // The CFC model interfaces that the files of this assembly and the machine-module tool (572) name, declared by no
    // part: with the members that those callers use (572 walks a CFC diagram's items, elements, pins, texts and
    // connections with a visitor, moves elements and removes them). The CFC object that implements them is the
    // host's; no part holds it.

    [Core.Components.ReleasedInterface]
    public interface ICFCItem
    {
        long Id { get; }

        Rectangle Bounds { get; set; }

        /// <summary>The list that holds the item (an element's inputs or outputs, the diagram's items).</summary>
        ICFCItemList OwningList { get; }

        void Accept(ICFCItemVisitor visitor);
    }

    /// <summary>A list of CFC items; Owner is the item or implementation object that holds it.</summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCItemList : IEnumerable
    {
        int Count { get; }

        ICFCItem this[int index] { get; }

        object Owner { get; }

        void Add(ICFCItem item);

        void Remove(ICFCItem item);

        void Clear();

        /// <summary>The position of the item in the list, -1 where it is not in it.</summary>
        int IndexOf(ICFCItem item);

        void CopyTo(ICFCItem[] items, int index);
    }

    /// <summary>An element's texts: the list whose entries are texts.</summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCTextList : ICFCItemList
    {
        new ICFCText this[int index] { get; set; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCElement : ICFCItem
    {
        ICFCItemList Inputs { get; }

        ICFCItemList Outputs { get; }

        ICFCTextList Texts { get; }

        ICFCItemList Parameters { get; }

        ICFCItemList Items { get; }

        KindOfCall KindOfCall { get; set; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCElement4 : ICFCElement
    {
        ICFCItemList PreparedParameters { get; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCItem5 : ICFCItem
    {
        /// <summary>Whether the item belongs to a group of the diagram.</summary>
        bool IsPartOfAGroup { get; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCConnection : ICFCItem
    {
        ICFCPin SourcePin { get; set; }

        ICFCPin DestinationPin { get; set; }

        long SourcePinId { get; set; }

        long DestinationPinId { get; set; }
    }

    /// <summary>A page of the diagram, with its name and description texts.</summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCPage : ICFCItem
    {
        ICFCText Name { get; }

        ICFCText Description { get; }
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCImplementationObject
    {
        ICFCItemList Items { get; }

        /// <summary>The item with the id, or null.</summary>
        ICFCItem Find(long id);

        void Accept(ICFCItemVisitor visitor);
    }

    /// <summary>Visits the items of a CFC diagram: each item's Accept calls the Visit of its kind.</summary>
    [Core.Components.ReleasedInterface]
    public interface ICFCItemVisitor
    {
        void Visit(ICFCImplementationObject implementationObject);

        void Visit(ICFCElement item);

        void Visit(ICFCText item);

        void Visit(ICFCPin item);

        void Visit(ICFCConnection item);

        void Visit(ICFCParameter item);
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCItemVisitor2 : ICFCItemVisitor
    {
        void Visit(ICFCPage item);
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCConnectionPathTable
    {
        /// <summary>The routed connections (ICFCRoutingConnection) of the item with the id, all where it is null.</summary>
        IEnumerable GetConnections(long? itemId);

        void Clear();
    }

    [Core.Components.ReleasedInterface]
    public interface ICFCConnectionPathTable2 : ICFCConnectionPathTable
    {
        /// <summary>Removes every routed connection but those with the ids.</summary>
        void ClearBut(long[] connectionIds);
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
