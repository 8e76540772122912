/*
 * Holds the PlaySound signal: slot_PlaySound adds or removes handlers, emit_PlaySound returns the
 * current list to invoke, and Clear resets it to just the SigDef dummy handler.
 */
using UnityEngine;

namespace Game 
{
public class UI_SigGroup
{
private SigDef.PlaySound _onPlaySound = new SigDef.PlaySound(SigDef.dummy_handle_PlaySound);
public event SigDef.PlaySound slot_PlaySound {
  add { _onPlaySound += value; }
  remove { _onPlaySound -= value; 
   if (_onPlaySound == null) _onPlaySound = new SigDef.PlaySound(SigDef.dummy_handle_PlaySound);
  }
 }



public SigDef.PlaySound emit_PlaySound { 
  get {return _onPlaySound; }
 }



public void Clear()
{
 _onPlaySound = new SigDef.PlaySound(SigDef.dummy_handle_PlaySound);
}
}
}
