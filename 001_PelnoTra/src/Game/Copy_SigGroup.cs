/*
 * Carries two independent signals, ProcessChanged and HightestScoreChanged, each a multicast
 * delegate seeded with its SigDef dummy handler. Listeners attach through the slot_ events,
 * senders read the emit_ property and invoke it, and Clear resets both lists at once, dropping
 * every listener.
 */
using UnityEngine;

namespace Game 
{
public class Copy_SigGroup
{
private SigDef.ProcessChanged _onProcessChanged = new SigDef.ProcessChanged(SigDef.dummy_handle_ProcessChanged);
private SigDef.HightestScoreChanged _onHightestScoreChanged = new SigDef.HightestScoreChanged(SigDef.dummy_handle_HightestScoreChanged);
public event SigDef.ProcessChanged slot_ProcessChanged {
  add { _onProcessChanged += value; }
  remove { _onProcessChanged -= value; 
   // Removal leaves null only when the list empties, for example when the dummy itself is removed;
   // re-seeding here keeps emit_ProcessChanged from returning null.
   if (_onProcessChanged == null) _onProcessChanged = new SigDef.ProcessChanged(SigDef.dummy_handle_ProcessChanged);
  }
 }

public event SigDef.HightestScoreChanged slot_HightestScoreChanged {
  add { _onHightestScoreChanged += value; }
  remove { _onHightestScoreChanged -= value; 
   if (_onHightestScoreChanged == null) _onHightestScoreChanged = new SigDef.HightestScoreChanged(SigDef.dummy_handle_HightestScoreChanged);
  }
 }



public SigDef.ProcessChanged emit_ProcessChanged { 
  get {return _onProcessChanged; }
 }

public SigDef.HightestScoreChanged emit_HightestScoreChanged { 
  get {return _onHightestScoreChanged; }
 }



public void Clear()
{
 _onProcessChanged = new SigDef.ProcessChanged(SigDef.dummy_handle_ProcessChanged);
 _onHightestScoreChanged = new SigDef.HightestScoreChanged(SigDef.dummy_handle_HightestScoreChanged);
}
}
}
