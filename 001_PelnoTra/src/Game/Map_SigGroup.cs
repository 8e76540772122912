/*
 * Holds the PlayerMoveToWayPointInfo signal as one multicast delegate seeded with its SigDef
 * dummy; handlers attach through slot_PlayerMoveToWayPointInfo, senders invoke
 * emit_PlayerMoveToWayPointInfo, and Clear drops all handlers.
 */
using UnityEngine;

namespace Game 
{
public class Map_SigGroup
{
private SigDef.PlayerMoveToWayPointInfo _onPlayerMoveToWayPointInfo = new SigDef.PlayerMoveToWayPointInfo(SigDef.dummy_handle_PlayerMoveToWayPointInfo);
public event SigDef.PlayerMoveToWayPointInfo slot_PlayerMoveToWayPointInfo {
  add { _onPlayerMoveToWayPointInfo += value; }
  remove { _onPlayerMoveToWayPointInfo -= value; 
   // Runs only when removal leaves the list empty, restoring the dummy so the emit_ getter stays
   // non-null.
   if (_onPlayerMoveToWayPointInfo == null) _onPlayerMoveToWayPointInfo = new SigDef.PlayerMoveToWayPointInfo(SigDef.dummy_handle_PlayerMoveToWayPointInfo);
  }
 }



public SigDef.PlayerMoveToWayPointInfo emit_PlayerMoveToWayPointInfo { 
  get {return _onPlayerMoveToWayPointInfo; }
 }



public void Clear()
{
 _onPlayerMoveToWayPointInfo = new SigDef.PlayerMoveToWayPointInfo(SigDef.dummy_handle_PlayerMoveToWayPointInfo);
}
}
}
