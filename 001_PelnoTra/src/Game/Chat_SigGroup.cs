/*
 * Holds one multicast delegate for the WindowChanged signal: handlers join through
 * slot_WindowChanged, the sender invokes emit_WindowChanged, and Clear drops every handler,
 * leaving only the SigDef dummy.
 */
using UnityEngine;

namespace Game 
{
public class Chat_SigGroup
{
private SigDef.WindowChanged _onWindowChanged = new SigDef.WindowChanged(SigDef.dummy_handle_WindowChanged);
public event SigDef.WindowChanged slot_WindowChanged {
  add { _onWindowChanged += value; }
  remove { _onWindowChanged -= value; 
   if (_onWindowChanged == null) _onWindowChanged = new SigDef.WindowChanged(SigDef.dummy_handle_WindowChanged);
  }
 }



public SigDef.WindowChanged emit_WindowChanged { 
  get {return _onWindowChanged; }
 }



public void Clear()
{
 _onWindowChanged = new SigDef.WindowChanged(SigDef.dummy_handle_WindowChanged);
}
}
}
