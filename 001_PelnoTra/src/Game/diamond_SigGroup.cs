/*
 * Groups three signals, UpdateSlotOne, MergeResult and MergeFail, as independent multicast
 * delegates, each seeded with its SigDef dummy handler. Listeners subscribe through the slot_
 * events, the code raising a signal invokes the matching emit_ property, which never returns null,
 * and Clear resets all three at once.
 */
using UnityEngine;

namespace Game 
{
public class diamond_SigGroup
{
private SigDef.UpdateSlotOne _onUpdateSlotOne = new SigDef.UpdateSlotOne(SigDef.dummy_handle_UpdateSlotOne);
private SigDef.MergeResult _onMergeResult = new SigDef.MergeResult(SigDef.dummy_handle_MergeResult);
/// <summary>
/// MergeResult and MergeFail are separate lists, so a listener wanting both outcomes must subscribe
/// to each.
/// </summary>
private SigDef.MergeFail _onMergeFail = new SigDef.MergeFail(SigDef.dummy_handle_MergeFail);
public event SigDef.UpdateSlotOne slot_UpdateSlotOne {
  add { _onUpdateSlotOne += value; }
  remove { _onUpdateSlotOne -= value; 
   if (_onUpdateSlotOne == null) _onUpdateSlotOne = new SigDef.UpdateSlotOne(SigDef.dummy_handle_UpdateSlotOne);
  }
 }

public event SigDef.MergeResult slot_MergeResult {
  add { _onMergeResult += value; }
  remove { _onMergeResult -= value; 
   if (_onMergeResult == null) _onMergeResult = new SigDef.MergeResult(SigDef.dummy_handle_MergeResult);
  }
 }

public event SigDef.MergeFail slot_MergeFail {
  add { _onMergeFail += value; }
  remove { _onMergeFail -= value; 
   if (_onMergeFail == null) _onMergeFail = new SigDef.MergeFail(SigDef.dummy_handle_MergeFail);
  }
 }



public SigDef.UpdateSlotOne emit_UpdateSlotOne { 
  get {return _onUpdateSlotOne; }
 }

public SigDef.MergeResult emit_MergeResult { 
  get {return _onMergeResult; }
 }

public SigDef.MergeFail emit_MergeFail { 
  get {return _onMergeFail; }
 }



/// <summary>
/// Drops listeners on all three signals; to detach from one signal only, remove the handler through
/// its slot_ event instead.
/// </summary>
public void Clear()
{
 _onUpdateSlotOne = new SigDef.UpdateSlotOne(SigDef.dummy_handle_UpdateSlotOne);
 _onMergeResult = new SigDef.MergeResult(SigDef.dummy_handle_MergeResult);
 _onMergeFail = new SigDef.MergeFail(SigDef.dummy_handle_MergeFail);
}
}
}
