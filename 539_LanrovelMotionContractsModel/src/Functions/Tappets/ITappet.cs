/*
 * Declares a cloneable tappet that raises change notifications, holding settable end, merge and
 * previous positions as extremum points, get-only left and right neighbouring tappets, and a
 * get-only number factory and length.
 */
using Lanrovel.Motion.Contracts.Math;
using System;
using System.ComponentModel;

namespace Lanrovel.Motion.Contracts.Model.Functions.Tappets
{
	/// <summary>
	/// Interface for motion tappet.
	/// </summary>
	public interface ITappet: IMathematicalObject, ICloneable, INotifyPropertyChanged
	{
		Lanrovel.Motion.Contracts.Math.ExtremumPoint EndPosition { get; set; }

    ITappet LeftTappet { get; }
    ITappet RightTappet { get; }
    Lanrovel.Motion.Contracts.Math.ExtremumPoint MergeLocation { get; set; }
    Lanrovel.Motion.Contracts.Math.ExtremumPoint PreviousPosition { get; set; }

		Lanrovel.Motion.Contracts.Math.INumberSet NumberFactory { get; }
		Lanrovel.Motion.Contracts.Math.INumber Length { get; }
	}
}
