namespace PELTELOR.ELREVIA.LadderObjectAP.Compare {
    [ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ILadderImplementationObjectDiff : ILadderDiff {
        void Initialize(ILadderImplementationObject implObjLeft, ILadderImplementationObject implObjRight, CompareOptions options, bool opposeChanges);

        ILadderImplementationObject GetVirtualLeftLadderImplementationObject(bool forFinish);

        ILadderImplementationObject GetVirtualRightLadderImplementationObject();

        /// <summary>
        /// Virtual indices run from 0 to VirtualItemsCount - 1, and the same index pairs the left
        /// item, the right item, the diff state and the accept state.
        /// </summary>
        object GetVirtualLeftItem(int index);

        object GetVirtualRightItem(int index);

        int VirtualItemsCount { get; }

        LadderDiffState GetDiffState(int nVirtualIndex);

        LadderAcceptState GetAcceptState(int nVirtualIndex);

        /// <summary>
        /// Records whether the user accepts the change at this virtual index; None leaves it
        /// unaccepted.
        /// </summary>
        void SetAcceptState(int nVirtualIndex, LadderAcceptState acceptState);
    }

    public enum LadderAcceptState : byte {
        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        None,

        [ElreVia.Core.Components.ReleasedEnumMemberAttribute]
        Content,

        // The ladder object's diff (588) names the same states by the side a row takes: the left
        // (the change not accepted) or the right (its content accepted).
        TakeLeft = None,

        TakeRight = Content
    }
}
