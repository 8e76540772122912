/*
 * Holds two application-level signals, MemoryWarning and AppBecomeActiveFromBackground, each in
 * its own multicast delegate that starts with its SigDef dummy handler. Handlers are added and
 * removed through the slot_ events, the raising code invokes the emit_ properties, and Clear
 * discards every handler on both.
 */
using UnityEngine;

namespace Game
{
public class System_SigGroup
{
private SigDef.MemoryWarning _onMemoryWarning = new SigDef.MemoryWarning(SigDef.dummy_handle_MemoryWarning);
private SigDef.AppBecomeActiveFromBackground _onAppBecomeActiveFromBackground = new SigDef.AppBecomeActiveFromBackground(SigDef.dummy_handle_AppBecomeActiveFromBackground);
public event SigDef.MemoryWarning slot_MemoryWarning {
  add { _onMemoryWarning += value; }
  remove { _onMemoryWarning -= value; 
   if (_onMemoryWarning == null) _onMemoryWarning = new SigDef.MemoryWarning(SigDef.dummy_handle_MemoryWarning);
  }
 }

public event SigDef.AppBecomeActiveFromBackground slot_AppBecomeActiveFromBackground {
  add { _onAppBecomeActiveFromBackground += value; }
  remove { _onAppBecomeActiveFromBackground -= value; 
   // Re-seeding here keeps emit_AppBecomeActiveFromBackground non-null even when removal has
   // emptied the list.
   if (_onAppBecomeActiveFromBackground == null) _onAppBecomeActiveFromBackground = new SigDef.AppBecomeActiveFromBackground(SigDef.dummy_handle_AppBecomeActiveFromBackground);
  }
 }



public SigDef.MemoryWarning emit_MemoryWarning { 
  get {return _onMemoryWarning; }
 }

public SigDef.AppBecomeActiveFromBackground emit_AppBecomeActiveFromBackground { 
  get {return _onAppBecomeActiveFromBackground; }
 }



/// <summary>
/// Reassigns both fields, so a later slot_ remove of an old handler finds nothing to remove and
/// leaves the dummy in place.
/// </summary>
public void Clear()
{
 _onMemoryWarning = new SigDef.MemoryWarning(SigDef.dummy_handle_MemoryWarning);
 _onAppBecomeActiveFromBackground = new SigDef.AppBecomeActiveFromBackground(SigDef.dummy_handle_AppBecomeActiveFromBackground);
}
}
}
