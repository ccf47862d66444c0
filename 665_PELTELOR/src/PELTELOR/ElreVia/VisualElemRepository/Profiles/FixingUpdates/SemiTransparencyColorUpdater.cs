using System;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles.FixingUpdates
{
  class SemiTransparencyColorUpdater : IOneTimeProfileSwitchUpdater
  {
    #region Attribute

    Version _VersionLibOld;
    Version _VersionLibNew;
    /// <summary>
    /// Shared between Update and ChangeColorInFontNode. It is set for each element before that
    /// element's nodes are processed, because font members are looked up on it.
    /// </summary>
    IVisualElem _CurrentElem;
    #endregion

    #region IProfileSwitchUpdater Member

    public void StartCheckForUpdate(int projectHandle)
    {
      // do nothing
    }

    public void EndCheckForUpdate()
    {
      // do nothing
    }

    public void Update(IVisualObject vo)
    {
      if (vo != null)
      {
        IFlatVisualElementList cs = APEnvironment.CreateFlatVisualElementWrapper();
        cs.Initialize(vo.VisualElemList);
        foreach (IVisualElem visualelem in cs)
        {
          _CurrentElem = visualelem;
          if (visualelem.DescriptionTree != null && visualelem.DescriptionTree.TypeNodes != null)
          {
            foreach (ITypeNode lev1 in visualelem.DescriptionTree.TypeNodes)
            {
              // Basic nodes at the top level are checked directly; any other node is searched
              // below for Color or Font children.
              if (lev1 is IBasicTypeNode)
              {
                if (lev1.Attributes.HasAttribute("EditorType"))
                {
                  string at = lev1.Attributes.GetAttributeValue("EditorType");
                  if (at.Equals("Color"))
                  {
                    ChangeColorNode(lev1);
                  }
                  else if (at.Equals("Font"))
                  {
                    ChangeColorInFontNode(lev1);
                  }
                }
              }
              else
              {
                ChangeValueInBaseNodeByEditorTypeColor(lev1);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// No elements are inspected here, so when the version condition holds, every object with an
    /// element list is selected.
    /// </summary>
    public bool IsToUpdate(IVisualObject vo)
    {
      if (_VersionLibNew == null || _VersionLibOld == null)
        return false;
      Version Last5var = new Version(3, 5, 6, 0);


      IVisualElemList visualElemList = vo.VisualElemList;
      if (visualElemList != null && _VersionLibOld < Last5var && _VersionLibNew >= Last5var)
      {
        return true;
      }
      return false;
    }

    public int Ordinal
    {
      get
      {
        return 3000;
      }
    }

    public void SetProfiles(VisualizationProfile oldProfile, VisualizationProfile newProfile)
    {
      if (oldProfile != null)
      {
        foreach (SingleLibraryInformation lib in oldProfile.ProfileInfo.Libraries._Libraries)
        {
          if (lib.Title.Equals("VisuElems"))
          {
            _VersionLibOld = lib.Version;
            break;
          }
        }
      }
      if (newProfile != null)
      {
        foreach (SingleLibraryInformation lib in newProfile.ProfileInfo.Libraries._Libraries)
        {
          if (lib.Title.Equals("VisuElems"))
          {
            _VersionLibNew = lib.Version;
            break;
          }
        }
      }
    }
    private void ChangeValueInBaseNodeByEditorTypeColor(ITypeNode TypeNode)
    {
      // The predicate accepts a node whose EditorType is Color or Font; ChangeBasicNode then picks
      // the matching handler.
      FindBaseNodeByPredicate(TypeNode, x =>
      {
        if (x.Attributes.HasAttribute("EditorType"))
        {
          string at = x.Attributes.GetAttributeValue("EditorType");
          if (at.Equals("Color"))
          {
            return true;
          }
          else if (at.Equals("Font"))
          {
            return true;
          }
        }

        return false;
      });
    }

    /// <summary>
    /// Depth-first walk over the children. A matching child is changed and its own children are not
    /// visited, because of the continue; a non-matching child is searched further down.
    /// </summary>
    private void FindBaseNodeByPredicate(ITypeNode parent, Predicate<ITypeNode> predicate)
    {
      Debug.Assert(parent != null, "parent != null");
      Debug.Assert(predicate != null, "predicate != null");

      for (int j = 0; j < parent.ChildCount; j++)
      {
        ITypeNode child = parent.GetChild(j);
        if (predicate(child))
        {
          ChangeBasicNode(child);
          continue;
        }
        FindBaseNodeByPredicate(child, predicate);
      }
    }

    /// <summary>
    /// EditorType values other than Color and Font are ignored.
    /// </summary>
    private void ChangeBasicNode(ITypeNode node)
    {
      if (node.Attributes.HasAttribute("EditorType"))
      {
        string at = node.Attributes.GetAttributeValue("EditorType");
        if (at.Equals("Color"))
        {
          ChangeColorNode(node);
          return;
        }
        else if (at.Equals("Font"))
        {
          ChangeColorInFontNode(node);
          return;
        }
      }
    }

    private void ChangeColorNode(ITypeNode node)
    {
      // A non-basic node or a null value leaves the node untouched. Types that UpdateColor does
      // not handle are written back unchanged.
      object changedVal = null;
      IBasicTypeNode basTypeNode = node as IBasicTypeNode;
      if (basTypeNode != null && basTypeNode.Value != null)
      {
        object oldColValue = basTypeNode.Value;
        changedVal = UpdateColor(oldColValue);
      }
      if (changedVal != null)
      {
        basTypeNode.Value = changedVal;
      }
    }

    private void ChangeColorInFontNode(ITypeNode node)
    {
      object newFontVal = GetChangedFontObject(node);
      // The member is looked up on the current element by the node's CRC id. If a member is found
      // and a new font value exists, the value goes through the member; otherwise it is written to
      // the node itself when the node is basic.
      IVisualElemMember mem = (_CurrentElem as IVisualElemMemberProvider).GetVisualElemMember(node.CRCIdNumber, null, true, newFontVal);
      if (mem != null && newFontVal != null)
      {
        mem.Value = newFontVal;
        return;
      }
      else
      {
        IBasicTypeNode basTypeNode = node as IBasicTypeNode;
        if (basTypeNode != null && newFontVal != null)
        {
          basTypeNode.Value = newFontVal;
        }
      }
    }

    private object UpdateColor(object oldColValue)
    {
      object newColValue = oldColValue;
      // An exact type check. Example: 0x00336699u becomes 0xFF336699u, so only the top byte
      // changes.
      if (oldColValue.GetType() == typeof(uint))
      {
        newColValue = Convert.ToUInt32(oldColValue) | 0xFF000000u;
      }
      else if (oldColValue is System.Drawing.Color)
      {
        System.Drawing.Color col = (System.Drawing.Color)oldColValue;
        // Keeps the red, green and blue parts and sets alpha to 255.
        newColValue = System.Drawing.Color.FromArgb(255, col);
      }
      else if (oldColValue.GetType() == typeof(int))
      {
        // The mask is above int.MaxValue, so it needs an unchecked cast. Example: 0x00336699
        // becomes -13408615, which is 0xFF336699 read as a signed int.
        newColValue = (int)oldColValue | unchecked((int)0xFF000000);
        newColValue = (int)newColValue;
      }
      return newColValue;
    }

    private object GetChangedFontObject(ITypeNode Fontnode)
    {
      // These defaults apply only when the uint branch builds a new font description and the node
      // has no Name, Height or Flags child with a value.
      string fontname = "Arial"; System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular; int Height = 12;
      Object FontValue = null;
      object newColValue = null;
      IStructuredTypeNode lev1 = Fontnode as IStructuredTypeNode;
      object hval = null;
      // A value held directly on a structured node takes priority; the children are read only when
      // that value is null.
      if (lev1 is IStructuredTypeNodeHasValue)
      {
        hval = (lev1 as IStructuredTypeNodeHasValue).Value;
      }
      if (hval == null)
      {
        for (int j = 0; j < Fontnode.ChildCount; j++)
        {

          ITypeNode child = Fontnode.GetChild(j);
          // The Color child also becomes hval, so a node without its own value still reaches the
          // shape checks below with its raw color, and the updated color is kept in newColValue.
          if (child.Name.Equals("Color"))
          {
            IBasicTypeNode basTypeNode = child as IBasicTypeNode;
            hval = basTypeNode.Value;
            if (basTypeNode != null && basTypeNode.Value != null)
            {
              object oldColValue = basTypeNode.Value;
              newColValue = UpdateColor(oldColValue);
            }
          }
          else if (child.Name.Equals("Name"))
          {
            IBasicTypeNode basTypeNode = child as IBasicTypeNode;
            if (basTypeNode.Value != null)
            {
              fontname = (string)basTypeNode.Value;
            }
          }
          else if (child.Name.Equals("Height"))
          {
            IBasicTypeNode basTypeNode = child as IBasicTypeNode;
            if (basTypeNode.Value != null)
            {
              Height = Convert.ToInt32(basTypeNode.Value);
            }
          }
          else if (child.Name.Equals("Flags"))
          {
            IBasicTypeNode basTypeNode = child as IBasicTypeNode;
            if (basTypeNode.Value != null)
            {
              // The Flags value is cast directly to FontStyle bits.
              style = (System.Drawing.FontStyle)Convert.ToInt32(basTypeNode.Value);
            }
          }
        }
      }


      if (hval != null)
      {

        // A one-item ArrayList is unwrapped and its item goes through the checks below. A
        // five-item list is taken to hold the color at index 4; it is changed in place and
        // returned at once.
        if (hval.GetType() == typeof(ArrayList))
        {
          ArrayList o = (ArrayList)hval;
          if (o.Count == 1)
          {
            hval = o[0];
          }
          else if (o.Count == 5)
          {
            object colObj = o[4];
            newColValue = UpdateColor(colObj);
            o[4] = newColValue;
            return o;
          }
        }
        // The interface object's color is changed in place, and the object is returned wrapped in
        // a new one-item ArrayList.
        if (hval is INamedStyleFont2)
        {
          var newFont = hval as INamedStyleFont2;
          if (newFont != null)
          {
            object colObj = newFont.FontColor;
            newColValue = UpdateColor(colObj);
            newFont.SetFontColor(newColValue);
            FontValue = new ArrayList { newFont };
          }
        }
        else if (hval is IFontDescription2)
        {
          var newFont = hval as IFontDescription2;
          if (newFont != null)
          {
            object colObj = newFont.Color;
            newColValue = UpdateColor(colObj);
            newFont.SetColor(newColValue);
            FontValue = new ArrayList { newFont };
          }
        }
        else if (hval.GetType() == typeof(object[]))
        {
          var oarr = hval as object[];
          if (oarr.Length >= 5)
          {
            object colObj = oarr[4];
            newColValue = UpdateColor(colObj);
            oarr[4] = newColValue;
          }
          FontValue = oarr;
        }
        else if (hval.GetType() == typeof(uint))
        {
          ArrayList arr = new ArrayList();
          IFontDescription2 newFont = APEnvironment.CreateFontDescription();
          if (newColValue == null)
          {
            newColValue = UpdateColor(hval);
          }
          newFont.SetColor(newColValue);
          newFont.SetFontProperties(fontname, style, Height);
          arr.Add(newFont);
          FontValue = arr;
        }
      }

      // Null when no known font form was found; the caller then writes nothing.
      return FontValue;
    }

    #endregion

  }
}
