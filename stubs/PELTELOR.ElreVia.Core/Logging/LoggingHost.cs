// Stand-in for the IDE platform's logging interfaces (the host's logging service, which hands the
// categories and entries to the logging plug-in, is not rebuilt). Called members only.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Logging
{
   /// <summary>
   /// Severity of a log entry; Unknown is the value stored entries take when they hold none.
   /// </summary>
   public enum LogSeverity
   {
      [ReleasedEnumMember]
      Unknown = 8
   }

   /// <summary>
   /// One entry of a log: when, how severe, what.
   /// </summary>
   [ReleasedInterface]
   public interface ILogEntry
   {
      LogSeverity Severity { get; }
      DateTime TimeStamp { get; }
      string Text { get; }
   }

   /// <summary>
   /// The object that a log entry tells of.
   /// </summary>
   [ReleasedInterface]
   public interface IObjectInformation
   {
      Guid ObjectGuid { get; }
      string ObjectName { get; }
   }

   /// <summary>
   /// The place in the object that a log entry tells of.
   /// </summary>
   [ReleasedInterface]
   public interface IObjectPositionInformation : IObjectInformation
   {
      long Position { get; }
      short PositionOffset { get; }
      short Length { get; }
   }

   /// <summary>
   /// The user that a log entry tells of.
   /// </summary>
   [ReleasedInterface]
   public interface IUserInformation
   {
      Guid UserId { get; }
      string UserName { get; }
   }

   /// <summary>
   /// Whether a category's entries live as long as the program or only as long as the project.
   /// </summary>
   public enum LogCategoryValidity
   {
      [ReleasedEnumMember]
      ProjectOnly
   }

   /// <summary>
   /// A log category (a plug-in class known by its type guid), with an optional sub-category and
   /// the backend that stores its entries.
   /// </summary>
   [ReleasedInterface]
   public interface ILogCategory
   {
      ILogSubCategory SubCategory { get; }
      LogCategoryValidity Validity { get; }
      ILogBackend Backend { get; }
   }

   /// <summary>
   /// Divides a category; the comparison key tells sub-categories apart.
   /// </summary>
   [ReleasedInterface]
   public interface ILogSubCategory
   {
      string ComparisonKey { get; }
   }

   [ReleasedDelegate]
   public delegate void LogCategoryEventHandler(ILogCategory category);

   /// <summary>
   /// Stores the entries of the category it is given.
   /// </summary>
   [ReleasedInterface]
   public interface ILogBackend
   {
      void Save(ILogEntry[] entries);
      int EntriesCount { get; }
      void Read(int iMaxNumOfEntries, int iOffset, out ILogEntry[] readEntries);
      void Clear();
      void ClearBefore(DateTime time);
      ILogCategory Category { get; set; }
   }

   /// <summary>
   /// A backend that stores into the primary project; reset when the project changes.
   /// </summary>
   [ReleasedInterface]
   public interface ILogBackendProjectOnly
   {
      event LogCategoryEventHandler Invalidated;
      void Reset();
   }
}
