/*
 * Keeps the handler list for the Command signal, seeded with the SigDef dummy so emit_Command
 * never yields null; slot_Command adds or removes handlers and Clear resets the list to the dummy
 * alone.
 */
using UnityEngine;

namespace Game 
{
public class Cmd_SigGroup
{
private SigDef.Command _onCommand = new SigDef.Command(SigDef.dummy_handle_Command);
public event SigDef.Command slot_Command {
  add { _onCommand += value; }
  remove { _onCommand -= value; 
   if (_onCommand == null) _onCommand = new SigDef.Command(SigDef.dummy_handle_Command);
  }
 }



public SigDef.Command emit_Command { 
  get {return _onCommand; }
 }



public void Clear()
{
 _onCommand = new SigDef.Command(SigDef.dummy_handle_Command);
}
}
}
