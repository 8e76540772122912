/*
 * Keeps two settings signals, RecvSettingInfo and RecvSettingInfoEX, as separate multicast
 * delegates, each seeded with its SigDef dummy handler so the emit_ properties never return null.
 * Listeners come and go through the slot_ events, and Clear returns both to the dummy alone.
 */
using UnityEngine;

namespace Game 
{
public class Setting_SigGroup
{
private SigDef.RecvSettingInfo _onRecvSettingInfo = new SigDef.RecvSettingInfo(SigDef.dummy_handle_RecvSettingInfo);
/// <summary>
/// Has its own subscriber list, so subscribing to RecvSettingInfo does not subscribe to this one.
/// </summary>
private SigDef.RecvSettingInfoEX _onRecvSettingInfoEX = new SigDef.RecvSettingInfoEX(SigDef.dummy_handle_RecvSettingInfoEX);
public event SigDef.RecvSettingInfo slot_RecvSettingInfo {
  add { _onRecvSettingInfo += value; }
  remove { _onRecvSettingInfo -= value; 
   if (_onRecvSettingInfo == null) _onRecvSettingInfo = new SigDef.RecvSettingInfo(SigDef.dummy_handle_RecvSettingInfo);
  }
 }

public event SigDef.RecvSettingInfoEX slot_RecvSettingInfoEX {
  add { _onRecvSettingInfoEX += value; }
  remove { _onRecvSettingInfoEX -= value; 
   if (_onRecvSettingInfoEX == null) _onRecvSettingInfoEX = new SigDef.RecvSettingInfoEX(SigDef.dummy_handle_RecvSettingInfoEX);
  }
 }



public SigDef.RecvSettingInfo emit_RecvSettingInfo { 
  get {return _onRecvSettingInfo; }
 }

public SigDef.RecvSettingInfoEX emit_RecvSettingInfoEX { 
  get {return _onRecvSettingInfoEX; }
 }



public void Clear()
{
 _onRecvSettingInfo = new SigDef.RecvSettingInfo(SigDef.dummy_handle_RecvSettingInfo);
 _onRecvSettingInfoEX = new SigDef.RecvSettingInfoEX(SigDef.dummy_handle_RecvSettingInfoEX);
}
}
}
