			/*
			 * Holds a list of code settings and finds one by its number and subcode pair.
			 * CreateChild turns "CodeSetting" elements into LXDCodeSetting objects, and
			 * IsAllowedChildType accepts that exact type alone. CodeSettings returns a new
			 * filtered list on each call.
			 */
			using System;
using System.Collections;
using System.Collections.Generic;

namespace DorsaVo
{
	public class LXDCodeSettingList : LXDElement
	{
		public const string LXD_CODESETTINGLIST = "CodeSettingList";
		
		public LXDCodeSettingList (LXDElement parentLXDElement) : base (parentLXDElement)
		{
			_elementName			= LXD_CODESETTINGLIST;
		}

		//////////////////////////////////////////////////////////////////////////////
		// Public getter/setter methods                                             //
		//////////////////////////////////////////////////////////////////////////////
		public ICollection<LXDCodeSetting> CodeSettings
		{
			get {
				// A fresh list is built per call, so changes to it do not reach the children.
				List <LXDCodeSetting> codeSettingList = new List<LXDCodeSetting>(_childList.Count);
				foreach (LXDElement lxdElement in _childList)
				{
					LXDCodeSetting lxdCodeSetting = lxdElement as LXDCodeSetting;
					if (lxdCodeSetting != null)
						codeSettingList.Add (lxdCodeSetting);
				}
				return codeSettingList;
			}
		}
		
		//
		//////////////////////////////////////////////////////////////////////////////

		//////////////////////////////////////////////////////////////////////////////
		// Public methodes                                                          //
		//////////////////////////////////////////////////////////////////////////////
		public LXDCodeSetting GetCodeSetting (int codeNumber, int subCode)
		{
			// This is a linear scan in child order that returns the first match, or null if none
			// matches; a duplicate after the first is never returned.
			foreach (LXDElement lxdElement in _childList)
			{
				LXDCodeSetting lxdCodeSetting = lxdElement as LXDCodeSetting;
				// The && short-circuits, so SubCode is parsed only for settings whose Number
				// already matches. For example, a search for 5/2 reads the SubCode of a 5/0
				// setting but not of a 6/2 one.
				if (lxdCodeSetting != null && codeNumber == lxdCodeSetting.Number && subCode == lxdCodeSetting.SubCode)
					return lxdCodeSetting;
			}
			return null;
		}
		
		//
		//////////////////////////////////////////////////////////////////////////////
				
		//////////////////////////////////////////////////////////////////////////////
		// Internal methodes                                                        //
		//////////////////////////////////////////////////////////////////////////////
		internal override LXDElement CreateChild (string childElementName)
		{
			LXDElement newLXDElement;
		
			switch (childElementName)
			{
				case LXDCodeSetting.LXD_CODESETTING:
					newLXDElement = (LXDElement) new LXDCodeSetting (this);
					break;
				default:
					// Other names are passed to the base implementation.
					newLXDElement = base.CreateChild(childElementName);
					break;
			}
			return newLXDElement;
		}
		
		protected override bool IsAllowedChildType (Type typeOfChild)
		{
			if (typeOfChild == typeof (LXDCodeSetting))
				return true;
				
			return false;
		}
		//
		//////////////////////////////////////////////////////////////////////////////
	}
}
