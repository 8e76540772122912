/*
 * Holds the ProgressChanged signal as one multicast delegate; slot_ProgressChanged adds and
 * removes handlers, emit_ProgressChanged hands the list to whoever raises it, and Clear empties it
 * back to the dummy.
 */
using UnityEngine;

namespace Game 
{
public class Download_SigGroup
{
private SigDef.ProgressChanged _onProgressChanged = new SigDef.ProgressChanged(SigDef.dummy_handle_ProgressChanged);
public event SigDef.ProgressChanged slot_ProgressChanged {
  add { _onProgressChanged += value; }
  remove { _onProgressChanged -= value; 
   if (_onProgressChanged == null) _onProgressChanged = new SigDef.ProgressChanged(SigDef.dummy_handle_ProgressChanged);
  }
 }



/// <summary>
/// Invoking the returned delegate runs handlers in the order they were added, starting with the
/// dummy the field was seeded with.
/// </summary>
public SigDef.ProgressChanged emit_ProgressChanged { 
  get {return _onProgressChanged; }
 }



public void Clear()
{
 _onProgressChanged = new SigDef.ProgressChanged(SigDef.dummy_handle_ProgressChanged);
}
}
}
