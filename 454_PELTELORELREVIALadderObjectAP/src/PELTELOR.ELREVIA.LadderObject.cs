using System;

// The ladder object model that the ladder object's interfaces name and that no part holds; only the
// types that those interfaces use.
namespace PELTELOR.ELREVIA.LadderObject {
    /// <summary>
    /// The networks of a ladder diagram.
    /// </summary>
    public class LadderDataModel {
    }

    /// <summary>
    /// Where a ladder element lives: its project and object.
    /// </summary>
    public interface ILocus {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Identification {
    /// <summary>
    /// The identities of the elements of a ladder data model.
    /// </summary>
    public interface IIdentificationModel {
    }
}

namespace PELTELOR.ELREVIA.LadderObject.Diff {
    /// <summary>
    /// The modifications on one side of a ladder comparison.
    /// </summary>
    public interface IMods {
    }
}
