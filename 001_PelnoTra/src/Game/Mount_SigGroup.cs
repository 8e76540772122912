/*
 * Groups three mount signals, InfoChanged, ModelChanged and GetNewModel, each kept in its own
 * multicast delegate that starts with a SigDef dummy handler. Subscribers use the slot_ events,
 * the raising code invokes the emit_ properties, and Clear resets all three together so no earlier
 * subscriber is called again.
 */
using UnityEngine;

namespace Game
{
public class Mount_SigGroup
{
private SigDef.InfoChanged _onInfoChanged = new SigDef.InfoChanged(SigDef.dummy_handle_InfoChanged);
private SigDef.ModelChanged _onModelChanged = new SigDef.ModelChanged(SigDef.dummy_handle_ModelChanged);
private SigDef.GetNewModel _onGetNewModel = new SigDef.GetNewModel(SigDef.dummy_handle_GetNewModel);
public event SigDef.InfoChanged slot_InfoChanged {
  add { _onInfoChanged += value; }
  remove { _onInfoChanged -= value; 
   if (_onInfoChanged == null) _onInfoChanged = new SigDef.InfoChanged(SigDef.dummy_handle_InfoChanged);
  }
 }

public event SigDef.ModelChanged slot_ModelChanged {
  add { _onModelChanged += value; }
  remove { _onModelChanged -= value; 
   if (_onModelChanged == null) _onModelChanged = new SigDef.ModelChanged(SigDef.dummy_handle_ModelChanged);
  }
 }

public event SigDef.GetNewModel slot_GetNewModel {
  add { _onGetNewModel += value; }
  remove { _onGetNewModel -= value; 
   // Restoring the dummy after an emptying removal keeps every field here non-null.
   if (_onGetNewModel == null) _onGetNewModel = new SigDef.GetNewModel(SigDef.dummy_handle_GetNewModel);
  }
 }



public SigDef.InfoChanged emit_InfoChanged { 
  get {return _onInfoChanged; }
 }

public SigDef.ModelChanged emit_ModelChanged { 
  get {return _onModelChanged; }
 }

public SigDef.GetNewModel emit_GetNewModel { 
  get {return _onGetNewModel; }
 }



/// <summary>
/// Resets the whole group; to detach from a single signal, remove the handler through its slot_
/// event instead.
/// </summary>
public void Clear()
{
 _onInfoChanged = new SigDef.InfoChanged(SigDef.dummy_handle_InfoChanged);
 _onModelChanged = new SigDef.ModelChanged(SigDef.dummy_handle_ModelChanged);
 _onGetNewModel = new SigDef.GetNewModel(SigDef.dummy_handle_GetNewModel);
}
}
}
