/*
 * Keeps two slash-success signals, OnSlashSucc and OnSlashSuccExpert, as separate multicast
 * delegates, so a listener on one never hears the other. Each begins with its SigDef dummy
 * handler, grows through the slot_ events and is raised by invoking the emit_ property.
 */
using UnityEngine;

namespace Game 
{
public class FingerEvent_SigGroup
{
private SigDef.OnSlashSucc _onOnSlashSucc = new SigDef.OnSlashSucc(SigDef.dummy_handle_OnSlashSucc);
private SigDef.OnSlashSuccExpert _onOnSlashSuccExpert = new SigDef.OnSlashSuccExpert(SigDef.dummy_handle_OnSlashSuccExpert);
public event SigDef.OnSlashSucc slot_OnSlashSucc {
  add { _onOnSlashSucc += value; }
  remove { _onOnSlashSucc -= value; 
   if (_onOnSlashSucc == null) _onOnSlashSucc = new SigDef.OnSlashSucc(SigDef.dummy_handle_OnSlashSucc);
  }
 }

public event SigDef.OnSlashSuccExpert slot_OnSlashSuccExpert {
  add { _onOnSlashSuccExpert += value; }
  remove { _onOnSlashSuccExpert -= value; 
   if (_onOnSlashSuccExpert == null) _onOnSlashSuccExpert = new SigDef.OnSlashSuccExpert(SigDef.dummy_handle_OnSlashSuccExpert);
  }
 }



/// <summary>
/// Returns the delegate in place at call time; because delegates are immutable, a caller that
/// caches it won't see handlers added later.
/// </summary>
public SigDef.OnSlashSucc emit_OnSlashSucc { 
  get {return _onOnSlashSucc; }
 }

public SigDef.OnSlashSuccExpert emit_OnSlashSuccExpert { 
  get {return _onOnSlashSuccExpert; }
 }



public void Clear()
{
 _onOnSlashSucc = new SigDef.OnSlashSucc(SigDef.dummy_handle_OnSlashSucc);
 _onOnSlashSuccExpert = new SigDef.OnSlashSuccExpert(SigDef.dummy_handle_OnSlashSuccExpert);
}
}
}
