/*
 * Compares two ladder implementations network by network and builds merged views from per-row
 * accept choices. Calculate asks the diff service for raw deltas. It then pads both network lists
 * with null placeholders so that row i of the left list faces row i of the right, and labels each
 * row Added, Deleted, ContentDifferent or Equal. Callers read or set one accept state per row. The
 * virtual left and right builders turn rows and accept states into new implementation objects,
 * plus Mods tables that record what each network's choice means. Results stay cached until
 * Initialize is called again.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ELREVIA.LadderObject;
using PELTELOR.ELREVIA.LadderObject.Diff;
using _3S.ELREVIA.LadderObjectAP.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ELREVIA.LadderObjectAP.Compare
{
	[PELTELOR.ElreVia.Core.Components.TypeGuid("{65B7BF63-7832-49A4-9007-3970EE3751F4}")]
	public class LadderImplementationObjectDiff: ILadderImplementationObjectDiff
	{
    private ILadderImplementationObject _implObjLeft;
    private ILadderImplementationObject _implObjRight;
    private CompareOptions _options;
    /// <summary>
    /// One entry per aligned row; null means not yet calculated, which makes Calculate rebuild it.
    /// </summary>
    private ILadderDiffItem[] _diffItems;
    /// <summary>
    /// Parallel to _diffItems with the same length, holding the user's choice for each row.
    /// </summary>
    private LadderAcceptState[] _acceptStates;
    /// <summary>
    /// Rebuilt on each call of the matching virtual builder; null until that first call.
    /// </summary>
    private Mods _modsLeft;
    private Mods _modsRight;
    private int _nAdditions;
    private int _nDeletions;
    private int _nChanges;

    public void Initialize(ILadderImplementationObject implObjLeft, ILadderImplementationObject implObjRight, CompareOptions options, bool opposeChanges)
    {
      _implObjLeft = implObjLeft ?? throw new ArgumentNullException("implObjLeft");
      _implObjRight = implObjRight ?? throw new ArgumentNullException("implObjRight");
      _options = options ?? throw new ArgumentNullException("options");
      // Clearing the rows forces the next Calculate to recompute against the new inputs, which
      // also replaces the accept states.
      _diffItems = null;
    }

    public int Additions => _nAdditions;

    public int Deletions => _nDeletions;

    public int Changes => _nChanges;

    public void Calculate()
    {
      // Cached, so repeat calls return at once and accept states set since the last computation
      // survive.
      if (_diffItems != null && _acceptStates != null) {
        return;
      }

      IDiffItem[] diffItems = APEnvironment.DiffService.GetDifferences(_implObjLeft.DataModel, _implObjRight.DataModel, _options.IgnoreWhitespaces, _options.IgnoreComments);

      _diffItems = GetDiffItems(_implObjLeft.DataModel.Networks, _implObjRight.DataModel.Networks, diffItems);
      // A new array, so every row starts at the default LadderAcceptState value.
      _acceptStates = new LadderAcceptState[_diffItems.Length];
      _nAdditions = _diffItems.Count(item => item.DiffState == LadderDiffState.Added);
      _nDeletions = _diffItems.Count(item => item.DiffState == LadderDiffState.Deleted);
      _nChanges = _diffItems.Count(item => item.DiffState == LadderDiffState.ContentDifferent);
    }

    /// <summary>
    /// Deltas are applied in order. nInsertedLeft and nDeletedRight count the placeholders already
    /// put into each list, which shifts later delta indices into padded positions. Pure deletions
    /// pad the right list and pure insertions pad the left. Mixed deltas pair the first
    /// min(Deleted, Inserted) rows as changed and pad the shorter side with the rest.
    /// </summary>
    private ILadderDiffItem[] GetDiffItems(Network[] networksLeft, Network[] networksRight, IDiffItem[] diffItems)
    {
      var result = new List<ILadderDiffItem>();
      var paddedLeft = new List<Network>(networksLeft);
      var paddedRight = new List<Network>(networksRight);
      var paddedDiffStateChange = new List<int>();
      int nInsertedLeft = 0;
      int nDeletedRight = 0;

      foreach (var delta in diffItems)
      {
        if (delta.Deleted > 0 && delta.Inserted == 0)
        {
          Pad(paddedRight, delta.RightIndex + nDeletedRight, delta.Deleted);
          nDeletedRight += delta.Deleted;
        }

        if (delta.Deleted == 0 && delta.Inserted > 0)
        {
          Pad(paddedLeft, delta.LeftIndex + nInsertedLeft, delta.Inserted);
          nInsertedLeft += delta.Inserted;
        }

        if (delta.Deleted > 0 && delta.Inserted > 0)
        {
          // Example: Deleted 3 and Inserted 1 at left and right index 2, with no earlier padding.
          // Row 2 is marked as changed, nRest is 2, and the right list gets two nulls at index 3,
          // so rows 3 and 4 have a null right side.
          int nDiffCount = Math.Min(delta.Deleted, delta.Inserted);
          for (int pairIndex = 0; pairIndex < nDiffCount; pairIndex++)
          {
            paddedDiffStateChange.Add(delta.LeftIndex + pairIndex + nInsertedLeft);
          }
          var nRest = delta.Deleted - delta.Inserted;

          if (nRest > 0)
          {
            Pad(paddedRight, delta.RightIndex + nDeletedRight + nDiffCount, nRest);
            nDeletedRight += nRest;
          }
          else
          {
            // With equal counts nRest is 0 and this pads nothing.
            nRest = Math.Abs(nRest);
            Pad(paddedLeft, delta.LeftIndex + nInsertedLeft + nDiffCount, nRest);
            nInsertedLeft += nRest;
          }
        }
      }

      // Iterates over the left length and indexes the right list with it, so both padded lists
      // must be the same length. A null left means Deleted and a null right means Added.
      for (int index = 0; index < paddedLeft.Count; index++)
      {
        Network leftNetwork = paddedLeft[index];
        Network rightNetwork = paddedRight[index];
        LadderDiffState diffState;

        if (leftNetwork == null)
        {
          diffState = LadderDiffState.Deleted;
        }
        else if (rightNetwork == null)
        {
          diffState = LadderDiffState.Added;
        }
        else if (paddedDiffStateChange.Contains(index))
        {
          diffState = LadderDiffState.ContentDifferent;
        }
        else
        {
          diffState = LadderDiffState.Equal;
        }

        result.Add(new LadderDiffItem(leftNetwork, rightNetwork, diffState));
      }

      return result.ToArray();
    }

    /// <summary>
    /// Inserting repeatedly at the same index builds one contiguous block: [A, B] padded at 1 with
    /// count 2 becomes [A, null, null, B]. An index at or past the end appends instead.
    /// </summary>
    private void Pad(List<Network> list, int index, int count)
    {
      for (int i = 0; i < count; i++)
      {
        if (index < list.Count)
        {
          list.Insert(index, null);
        }
        else
        {
          list.Add(null);
        }
      }
    }

    public int VirtualItemsCount
    {
      get
      {
        Calculate();
        return _diffItems.Length;
      }
    }

    /// <summary>
    /// Unlike the item getters, this does not call Calculate, so the rows must already exist, for
    /// example after reading VirtualItemsCount.
    /// </summary>
    public LadderAcceptState GetAcceptState(int nVirtualIndex)
    {
      return _acceptStates[nVirtualIndex];
    }

    public LadderDiffState GetDiffState(int nVirtualIndex)
    {
      return _diffItems[nVirtualIndex].DiffState;
    }

    /// <summary>
    /// Merged left view. Equal rows keep the left network and ContentDifferent rows give the chosen
    /// side. Added rows keep the left network only on TakeLeft, and Deleted rows show the right
    /// network only on TakeRight. All other cases return null.
    /// </summary>
    public object GetVirtualLeftItem(int index)
    {
      Calculate();
      var diffItem = _diffItems[index];
      var acceptState = _acceptStates[index];

      switch (diffItem.DiffState)
      {
        case LadderDiffState.Added:
          if (acceptState != LadderAcceptState.TakeLeft) {
            return null;
          }
          return diffItem.LeftItem;

        case LadderDiffState.ContentDifferent:
          if (acceptState == LadderAcceptState.TakeLeft)
          {
            return diffItem.LeftItem;
          }
          if (acceptState == LadderAcceptState.TakeRight)
          {
            return diffItem.RightItem;
          }
          return null;

        case LadderDiffState.Deleted:
          if (acceptState == LadderAcceptState.TakeLeft)
          {
            return null;
          } 
          if (acceptState == LadderAcceptState.TakeRight)
          {
            return diffItem.RightItem;
          }
          return null;

        case LadderDiffState.Equal:
          return diffItem.LeftItem;
      }

      return null;
    }

    /// <summary>
    /// The right view ignores accept states and always shows the right side, placeholders included.
    /// </summary>
    public object GetVirtualRightItem(int index)
    {
      Calculate();
      return _diffItems[index].RightItem;
    }

    /// <summary>
    /// Builds a new implementation object owned like the left one, with one network per row except
    /// the dropped ones. It records the meaning of each accepted row in a fresh _modsLeft.
    /// </summary>
    public ILadderImplementationObject GetVirtualLeftLadderImplementationObject(bool forFinish)
    {
      Calculate();

      _modsLeft = new Mods();

      var impl = new LadderImplementationObject();

      if (_implObjLeft != null) {
        impl.OwnerObject = _implObjLeft.OwnerObject;
      }

      var networks = new List<Network>();

      for (int i = 0; i < _diffItems.Length; i++)
      {
        var network = GetVirtualLeftItem(i) as Network;
        if (network == null) {
          // Null rows become empty networks with a Void sequence. This keeps row positions aligned
          // and makes each placeholder a distinct key in the Mods table.
          network = new Network(noteText: null, preComment: null, postComment: null, opName: null, noOpName: false, sequence: Sequence.Void);
        }

        var item = _diffItems[i];
        var mod = _acceptStates[i];

        bool addNetworkToTheList = true;
        switch (item.DiffState)
        {
          case LadderDiffState.Added:
            if (mod == LadderAcceptState.TakeLeft) {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Add);
            }
            else if (mod == LadderAcceptState.TakeRight)
            {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Finish);
              // With forFinish, an addition resolved to TakeRight is marked Finish and left out of
              // the result.
              addNetworkToTheList = !forFinish;
            }
            break;

          case LadderDiffState.ContentDifferent:
            if (mod == LadderAcceptState.TakeLeft)
            {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Change);
            }
            else if (mod == LadderAcceptState.TakeRight)
            {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Replace);
            }
            break;

          case LadderDiffState.Deleted:
            if (mod == LadderAcceptState.TakeLeft)
            {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Delete);
            }
            else if (mod == LadderAcceptState.TakeRight)
            {
              _modsLeft.Set(network, LadderObject.Diff.Mod.Undelete);
            }
            else
            {
              // A Deleted row with neither TakeLeft nor TakeRight makes the whole builder return
              // null.
              return null;
            }
            break;

          case LadderDiffState.Equal:
            break;
        }

        if (addNetworkToTheList)
        {
          networks.Add(network);
        }
      }

      impl.SetModels(dataModel: new LadderDataModel(networks.ToArray()), identificationModel: null);

      return impl;
    }

    /// <summary>
    /// Same construction for the right side, except that every row is kept, placeholders included,
    /// and _modsRight is rebuilt.
    /// </summary>
    public ILadderImplementationObject GetVirtualRightLadderImplementationObject()
    {
      Calculate();

      _modsRight = new Mods();

      var impl = new LadderImplementationObject();

      if (_implObjRight != null) {
        impl.OwnerObject = _implObjRight.OwnerObject;
      }

      var networks = new List<Network>();

      for (int i = 0; i < _diffItems.Length; i++)
      {
        var network = GetVirtualRightItem(i) as Network;
        if (network == null) {
          network = new Network(noteText: null, preComment: null, postComment: null, opName: null, noOpName: false, sequence: Sequence.Void);
        }
        var diffItem = _diffItems[i];
        var acceptState = _acceptStates[i];

        switch (diffItem.DiffState)
        {
          case LadderDiffState.Added:
            if (acceptState == LadderAcceptState.TakeLeft)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Add);
            }
            else if (acceptState == LadderAcceptState.TakeRight)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Finish);
            }
            break;

          case LadderDiffState.Deleted:
            if (acceptState == LadderAcceptState.TakeLeft)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Delete);
            }
            else if (acceptState == LadderAcceptState.TakeRight)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Undelete);
            }
            break;

          case LadderDiffState.ContentDifferent:
            if (acceptState == LadderAcceptState.TakeLeft)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Change);
            }
            else if (acceptState == LadderAcceptState.TakeRight)
            {
              _modsRight.Set(network, LadderObject.Diff.Mod.Replace);
            }
            break;

          case LadderDiffState.Equal:
            break;

          default:
            // An unrecognised diff state aborts with null.
            return null;
        }

        networks.Add(network);
      }
      impl.SetModels(dataModel: new LadderDataModel(networks.ToArray()), identificationModel: null);
      return impl;
    }

    public IMods ModsLeft => _modsLeft;

    public IMods ModsRight => _modsRight;

    /// <summary>
    /// Does not call Calculate, so the index must lie within the calculated rows.
    /// </summary>
    public void SetAcceptState(int nVirtualIndex, LadderAcceptState acceptState)
    {
      _acceptStates[nVirtualIndex] = acceptState;
    }

  }
}
