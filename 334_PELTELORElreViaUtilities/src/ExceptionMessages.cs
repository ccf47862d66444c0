/*
 * Supplies English message texts for argument, collection, enumeration, queue and stack exceptions
 * as static readonly string fields. A few fields take another field's value instead of their own
 * text, so each such pair always reports the same wording.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
   #region Copied from .Net 4.0 corlib.dll
   /// <summary>
   /// Copied from https://github.com/dotnet/corefx/blob/master/src/Common/src/CoreLib/Internal/Runtime/Augments/ExceptionMessages.cs
   ///          .Net Framework 4.0: https://github.com/dotnet/coreclr/blob/master/src/mscorlib/shared/System/ExceptionMessages.cs
   /// </summary>
   internal static class ExceptionMessages
   {
      /// <summary>
      /// Static field initializers run in textual order, so this field must stay above every field
      /// that copies it, such as the small-capacity and array-plus-offset messages. If it were
      /// moved below them, those copies would read it before assignment and hold null.
      /// </summary>
      public static readonly string ArgumentOutOfRange_NeedNonNegNum = "Non-negative number required";

      // see System.Buffers.ArrayPool
      public static readonly string ArgumentOutOfRange_SmallCapacity = ArgumentOutOfRange_NeedNonNegNum;

      // see System.Collections.Generic.List
      public static readonly string ArgumentOutOfRange_Index  = "Index was out of range. Must be non-negative and less than the size of the collection.";
      public static readonly string Arg_WrongType             = "The value is not of the correct type and cannot be used in this generic collection.";
      public static readonly string ArgumentOutOfRange_Count  = "Count must be positive and count must refer to a location within the string/array/collection.";
      public static readonly string Argument_InvalidOffLen    = "Offset and length were out of bounds for the array or count is greater than the number of elements from index to the end of the source collection.";
      public static readonly string ArgumentOutOfRange_ListInsert = "Index must be within the bounds of the List.";
      public static readonly string ArgumentOutOfRange_BiggerThanCollection = "Larger than collection size.";
      public static readonly string Arg_RankMultiDimNotSupported = "Only single dimensional arrays are supported for the requested action.";
      public static readonly string Argument_InvalidArrayType = "Target array type is not compatible with the type of items in the collection.";
      /// <summary>
      /// This one message covers both an enumeration that has not started and one that has already
      /// finished. The separate not-started and ended texts further down give each of those cases
      /// its own wording.
      /// </summary>
      public static readonly string InvalidOperation_EnumOpCantHappen = "Enumeration has either not started or has already finished.";
      /// <summary>
      /// Text for an enumerator whose underlying collection changed after enumeration began.
      /// </summary>
      public static readonly string InvalidOperation_EnumFailedVersion = "Collection was modified; enumeration operation may not execute.";

      public static readonly string Arg_BogusIComparer = "Arg_BogusIComparer";
      public static readonly string InvalidOperation_IComparerFailed = "InvalidOperation_IComparerFailed";

      // Generic dictionary names. Not all used in CoreFx but kept here for completeness with desktop.
      public static readonly string Argument_AddingDuplicate = "An item with the same key has already been added.";
      /// <summary>
      /// Text for copying into a target array whose lower bound is not zero.
      /// </summary>
      public static readonly string Arg_NonZeroLowerBound = "The lower bound of target array must be zero.";
      /// <summary>
      /// Holds the same text as the non-negative-number message, so a too-small target array is
      /// reported as "Non-negative number required".
      /// </summary>
      public static readonly string Arg_ArrayPlusOffTooSmall = ArgumentOutOfRange_NeedNonNegNum;
      public static readonly string NotSupported_KeyCollectionSet = "Mutating a key collection derived from a dictionary is not allowed.";
      public static readonly string NotSupported_ValueCollectionSet = "Mutating a value collection derived from a dictionary is not allowed.";

      /// <summary>
      /// Text for taking an item from a queue that holds no items. The stack counterpart follows
      /// below.
      /// </summary>
      public static readonly string InvalidOperation_EmptyQueue  = "Queue empty.";
      public static readonly string InvalidOperation_EnumNotStarted = "Enumeration not started";
      public static readonly string InvalidOperation_EnumEnded = "Enumeration ended";

      public static readonly string InvalidOperation_EmptyStack  = "Stack empty.";

      /// <summary>
      /// This message rejects zero as well as negative values, while the next one accepts zero.
      /// Choose by whether 0 is a valid argument.
      /// </summary>
      public static readonly string ArgumentOutOfRange_MustBePositive = "Argument must be greater than zero.";
      public static readonly string ArgumentOutOfRange_MustBeNonNegNum = "Argument must be non-negative.";
      public static readonly string ArgumentOutOfRange_StartIndex = "StartIndex cannot be less than zero.";
      public static readonly string ArgumentOutOfRange_IndexLength = "Index and length must refer to a location within the string.";
      public static readonly string ArgumentOutOfRange_NegativeLength = "Length cannot be less than zero.";
      public static readonly string ArgumentOutOfRange_NegativeCount = "Count cannot be less than zero.";
      public static readonly string ArgumentOutOfRange_GenericPositive = "Value must be positive.";
      public static readonly string Arg_NegativeArgCount = "Argument count must not be negative.";
      /// <summary>
      /// A single text covers both failures: an offset outside the string, or a destination
      /// character array too short to hold the result.
      /// </summary>
      public static readonly string ArgumentOutOfRange_OffsetOut = "Either offset did not refer to a position in the string, or there is an insufficient length of destination character array.";

      /// <summary>
      /// Initialized from the index-out-of-range field declared above it. The same textual-order
      /// rule applies, so this field must stay below that one or it would hold null.
      /// </summary>
      public static readonly string Arg_LongerThanSrcString = ArgumentOutOfRange_Index;

      // see System.Buffers.ArrayPool
      public static readonly string ArgumentOutOfRange_NeedPosCapacity = "Capacity must be positive.";

      // see System.Text.StringBuilder
      public static readonly string ArgumentOutOfRange_StartIndexLargerThanLength = ArgumentOutOfRange_IndexLength;
   }
   #endregion Copied from .Net 4.0 corlib.dll
}
