/*
 * Bundles five friend signals (online, offline, info changed, add, delete) as separate multicast
 * delegates. Each starts holding only its SigDef dummy handler; listeners subscribe through the
 * matching slot_ event, the code that raises a signal invokes the emit_ property, and Clear
 * returns all five to the dummy-only state, detaching every listener in one call.
 */
using UnityEngine;

namespace Game 
{
public class Friend_SigGroup
{
/// <summary>
/// Seeding every field with a dummy handler keeps each emit_ getter non-null from construction, so
/// callers can invoke it without a null check.
/// </summary>
private SigDef.OnFriendOnline _onOnFriendOnline = new SigDef.OnFriendOnline(SigDef.dummy_handle_OnFriendOnline);
private SigDef.OnFriendOffline _onOnFriendOffline = new SigDef.OnFriendOffline(SigDef.dummy_handle_OnFriendOffline);
private SigDef.OnFriendInfoChanged _onOnFriendInfoChanged = new SigDef.OnFriendInfoChanged(SigDef.dummy_handle_OnFriendInfoChanged);
private SigDef.AddFriend _onAddFriend = new SigDef.AddFriend(SigDef.dummy_handle_AddFriend);
private SigDef.DelFriend _onDelFriend = new SigDef.DelFriend(SigDef.dummy_handle_DelFriend);
public event SigDef.OnFriendOnline slot_OnFriendOnline {
  add { _onOnFriendOnline += value; }
  // Subscribing the same handler twice makes it run twice; each removal takes out only its last
  // occurrence.
  remove { _onOnFriendOnline -= value; 
   if (_onOnFriendOnline == null) _onOnFriendOnline = new SigDef.OnFriendOnline(SigDef.dummy_handle_OnFriendOnline);
  }
 }

public event SigDef.OnFriendOffline slot_OnFriendOffline {
  add { _onOnFriendOffline += value; }
  remove { _onOnFriendOffline -= value; 
   if (_onOnFriendOffline == null) _onOnFriendOffline = new SigDef.OnFriendOffline(SigDef.dummy_handle_OnFriendOffline);
  }
 }

public event SigDef.OnFriendInfoChanged slot_OnFriendInfoChanged {
  add { _onOnFriendInfoChanged += value; }
  remove { _onOnFriendInfoChanged -= value; 
   if (_onOnFriendInfoChanged == null) _onOnFriendInfoChanged = new SigDef.OnFriendInfoChanged(SigDef.dummy_handle_OnFriendInfoChanged);
  }
 }

public event SigDef.AddFriend slot_AddFriend {
  add { _onAddFriend += value; }
  remove { _onAddFriend -= value; 
   if (_onAddFriend == null) _onAddFriend = new SigDef.AddFriend(SigDef.dummy_handle_AddFriend);
  }
 }

public event SigDef.DelFriend slot_DelFriend {
  add { _onDelFriend += value; }
  remove { _onDelFriend -= value; 
   if (_onDelFriend == null) _onDelFriend = new SigDef.DelFriend(SigDef.dummy_handle_DelFriend);
  }
 }



/// <summary>
/// Reads the field directly, so a signal raised after Clear reaches only the dummy handler.
/// </summary>
public SigDef.OnFriendOnline emit_OnFriendOnline { 
  get {return _onOnFriendOnline; }
 }

public SigDef.OnFriendOffline emit_OnFriendOffline { 
  get {return _onOnFriendOffline; }
 }

public SigDef.OnFriendInfoChanged emit_OnFriendInfoChanged { 
  get {return _onOnFriendInfoChanged; }
 }

public SigDef.AddFriend emit_AddFriend { 
  get {return _onAddFriend; }
 }

public SigDef.DelFriend emit_DelFriend { 
  get {return _onDelFriend; }
 }



/// <summary>
/// Replaces each field rather than unsubscribing, so listeners are not notified, and any delegate
/// already fetched through an emit_ property still calls the old handlers.
/// </summary>
public void Clear()
{
 _onOnFriendOnline = new SigDef.OnFriendOnline(SigDef.dummy_handle_OnFriendOnline);
 _onOnFriendOffline = new SigDef.OnFriendOffline(SigDef.dummy_handle_OnFriendOffline);
 _onOnFriendInfoChanged = new SigDef.OnFriendInfoChanged(SigDef.dummy_handle_OnFriendInfoChanged);
 _onAddFriend = new SigDef.AddFriend(SigDef.dummy_handle_AddFriend);
 _onDelFriend = new SigDef.DelFriend(SigDef.dummy_handle_DelFriend);
}
}
}
