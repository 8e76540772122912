/*
 * Holds the DeadResponse signal as one multicast delegate seeded with its SigDef dummy handler;
 * slot_DeadResponse adds or removes handlers, emit_DeadResponse returns the list to invoke, and
 * Clear resets it.
 */
using UnityEngine;

namespace Game
{
public class Player_SigGroup
{
private SigDef.DeadResponse _onDeadResponse = new SigDef.DeadResponse(SigDef.dummy_handle_DeadResponse);
public event SigDef.DeadResponse slot_DeadResponse {
  add { _onDeadResponse += value; }
  remove { _onDeadResponse -= value; 
   if (_onDeadResponse == null) _onDeadResponse = new SigDef.DeadResponse(SigDef.dummy_handle_DeadResponse);
  }
 }



public SigDef.DeadResponse emit_DeadResponse { 
  get {return _onDeadResponse; }
 }



public void Clear()
{
 _onDeadResponse = new SigDef.DeadResponse(SigDef.dummy_handle_DeadResponse);
}
}
}
