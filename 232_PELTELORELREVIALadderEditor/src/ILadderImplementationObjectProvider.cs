/*
 * Declares one method that maps a core IObject to its ladder implementation object;
 * ILadderEditor.Initialize receives an instance of this provider.
 */
using System;
using PELTELOR.ELREVIA.LadderObjectAP;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ELREVIA.LadderEditor
{
	/// <summary>
	/// provides Implementation Object
	/// </summary>
	[ReleasedInterface]
	public interface ILadderImplementationObjectProvider
	{
        ILadderImplementationObject GetLadderImplementationObject(IObject obj);
	}
}
