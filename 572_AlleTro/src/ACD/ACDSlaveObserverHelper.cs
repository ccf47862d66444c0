/*
 * Searches a CFC implementation through CollectItemsVisitor for connection elements, optionally
 * skipping one element by id. Each search returns the first match in traversal order and sets
 * ambiguous when more than one element matched.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace AlleTro.ACD
{
	internal static class ACDSlaveObserverHelper
	{
		/// <summary>
		/// Matches elements whose type GUID equals the observer's source-connection-mark GUID and
		/// whose first text equals name, ignoring case.
		/// </summary>
		internal static ICFCElement GetSourceConnectionMark(ICFCImplementationObject implObj, string name, long? doNotConsiderThisOneId, out bool ambiguous)
		{
			CollectItemsVisitor visitor = new CollectItemsVisitor(delegate(ICFCItem item)
			{
				ICFCElement element = item as ICFCElement;
				if (element == null)
					return false;
				if (doNotConsiderThisOneId.HasValue && ((ICFCItem)element).Id == doNotConsiderThisOneId.Value)
					return false;
				if (TypeGuidAttribute.FromObject(element).Guid != SlaveObserver.GUID_CFCSOURCECONNECTIONMARK)
					return false;
				string sText = ((ICFCText)element.Texts[0]).Text;
				return string.Equals(name, sText, StringComparison.OrdinalIgnoreCase);
			});
			implObj.Accept(visitor);

			ICFCElement found = null;
			ambiguous = false;
			// The first match is kept; any further match only sets ambiguous, so callers must
			// check the flag before trusting the result.
			foreach (ICFCElement element in visitor.Result)
			{
				if (found == null)
				{
					found = element;
				}
				else
				{
					ambiguous = true;
				}
			}
			return found;
		}

		/// <summary>
		/// Matches elements that are ICFCConnection and whose first input has the given id; an
		/// element with doNotConsiderThisOneId is never matched.
		/// </summary>
		internal static ICFCConnection GetConnectionMark(ICFCImplementationObject implObj, int id, long? doNotConsiderThisOneId, out bool ambiguous)
		{
			CollectItemsVisitor visitor = new CollectItemsVisitor(delegate(ICFCItem item)
			{
				ICFCElement element = item as ICFCElement;
				if (element == null)
					return false;
				if (doNotConsiderThisOneId.HasValue && ((ICFCItem)element).Id == doNotConsiderThisOneId.Value)
					return false;
				if (!(element is ICFCConnection))
					return false;
				return id == element.Inputs[0].Id;
			});
			implObj.Accept(visitor);

			ICFCElement found = null;
			ambiguous = false;
			foreach (ICFCElement element in visitor.Result)
			{
				if (found == null)
				{
					found = element;
				}
				else
				{
					ambiguous = true;
				}
			}
			return found as ICFCConnection;
		}
	}
}
