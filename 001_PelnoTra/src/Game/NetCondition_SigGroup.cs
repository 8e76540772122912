/*
 * Carries two network signals, NetConditionChanged and CancelDisconnectedState, each a multicast
 * delegate beginning with its SigDef dummy handler. Listeners attach and detach through the slot_
 * events, raisers invoke the emit_ properties, and Clear drops every listener from both.
 */
using UnityEngine;

namespace Game 
{
public class NetCondition_SigGroup
{
private SigDef.NetConditionChanged _onNetConditionChanged = new SigDef.NetConditionChanged(SigDef.dummy_handle_NetConditionChanged);
/// <summary>
/// Independent of the field above: handlers added to one signal are never invoked by the other.
/// </summary>
private SigDef.CancelDisconnectedState _onCancelDisconnectedState = new SigDef.CancelDisconnectedState(SigDef.dummy_handle_CancelDisconnectedState);
public event SigDef.NetConditionChanged slot_NetConditionChanged {
  add { _onNetConditionChanged += value; }
  remove { _onNetConditionChanged -= value; 
   if (_onNetConditionChanged == null) _onNetConditionChanged = new SigDef.NetConditionChanged(SigDef.dummy_handle_NetConditionChanged);
  }
 }

public event SigDef.CancelDisconnectedState slot_CancelDisconnectedState {
  add { _onCancelDisconnectedState += value; }
  remove { _onCancelDisconnectedState -= value; 
   if (_onCancelDisconnectedState == null) _onCancelDisconnectedState = new SigDef.CancelDisconnectedState(SigDef.dummy_handle_CancelDisconnectedState);
  }
 }



/// <summary>
/// Invoking this runs handlers synchronously on the caller's thread, in the order they were added;
/// an exception in one stops the rest.
/// </summary>
public SigDef.NetConditionChanged emit_NetConditionChanged { 
  get {return _onNetConditionChanged; }
 }

public SigDef.CancelDisconnectedState emit_CancelDisconnectedState { 
  get {return _onCancelDisconnectedState; }
 }



public void Clear()
{
 _onNetConditionChanged = new SigDef.NetConditionChanged(SigDef.dummy_handle_NetConditionChanged);
 _onCancelDisconnectedState = new SigDef.CancelDisconnectedState(SigDef.dummy_handle_CancelDisconnectedState);
}
}
}
