/*
 * Collects nine guild signals, covering guild detail and member info, notice edits, application
 * count, quitting, attribute updates, shop list refreshes and donation count, each as its own
 * multicast delegate. Every field starts with its SigDef dummy handler and always holds a non-null
 * delegate. The slot_ events combine or remove handlers, the emit_ properties hand the current
 * list to whichever code raises the signal, and Clear resets all nine together.
 */
using UnityEngine;

namespace Game 
{
public class guild_SigGroup
{
/// <summary>
/// Initializing with the dummy, rather than leaving the field null, lets the raising code call
/// emit_OnGuildDetailInfo directly with no null check.
/// </summary>
private SigDef.OnGuildDetailInfo _onOnGuildDetailInfo = new SigDef.OnGuildDetailInfo(SigDef.dummy_handle_OnGuildDetailInfo);
private SigDef.OnGuildMemberInfo _onOnGuildMemberInfo = new SigDef.OnGuildMemberInfo(SigDef.dummy_handle_OnGuildMemberInfo);
private SigDef.OnModifyNotice _onOnModifyNotice = new SigDef.OnModifyNotice(SigDef.dummy_handle_OnModifyNotice);
private SigDef.UpdateApplyCount _onUpdateApplyCount = new SigDef.UpdateApplyCount(SigDef.dummy_handle_UpdateApplyCount);
private SigDef.OnQuitGuild _onOnQuitGuild = new SigDef.OnQuitGuild(SigDef.dummy_handle_OnQuitGuild);
private SigDef.UpdateAttribute _onUpdateAttribute = new SigDef.UpdateAttribute(SigDef.dummy_handle_UpdateAttribute);
private SigDef.OnShopList _onOnShopList = new SigDef.OnShopList(SigDef.dummy_handle_OnShopList);
/// <summary>
/// Separate from OnShopList, so subscribing to one never subscribes to the other.
/// </summary>
private SigDef.OnShopListOne _onOnShopListOne = new SigDef.OnShopListOne(SigDef.dummy_handle_OnShopListOne);
private SigDef.OnDonateCount _onOnDonateCount = new SigDef.OnDonateCount(SigDef.dummy_handle_OnDonateCount);
public event SigDef.OnGuildDetailInfo slot_OnGuildDetailInfo {
  add { _onOnGuildDetailInfo += value; }
  remove { _onOnGuildDetailInfo -= value; 
   // Removal deletes only the last matching occurrence of the handler. The list turns null only
   // once every entry, the dummy included, is gone, and the dummy is then put back.
   if (_onOnGuildDetailInfo == null) _onOnGuildDetailInfo = new SigDef.OnGuildDetailInfo(SigDef.dummy_handle_OnGuildDetailInfo);
  }
 }

public event SigDef.OnGuildMemberInfo slot_OnGuildMemberInfo {
  add { _onOnGuildMemberInfo += value; }
  remove { _onOnGuildMemberInfo -= value; 
   if (_onOnGuildMemberInfo == null) _onOnGuildMemberInfo = new SigDef.OnGuildMemberInfo(SigDef.dummy_handle_OnGuildMemberInfo);
  }
 }

public event SigDef.OnModifyNotice slot_OnModifyNotice {
  add { _onOnModifyNotice += value; }
  remove { _onOnModifyNotice -= value; 
   if (_onOnModifyNotice == null) _onOnModifyNotice = new SigDef.OnModifyNotice(SigDef.dummy_handle_OnModifyNotice);
  }
 }

/// <summary>
/// As with every event here, adding a null value leaves the list unchanged.
/// </summary>
public event SigDef.UpdateApplyCount slot_UpdateApplyCount {
  add { _onUpdateApplyCount += value; }
  remove { _onUpdateApplyCount -= value; 
   if (_onUpdateApplyCount == null) _onUpdateApplyCount = new SigDef.UpdateApplyCount(SigDef.dummy_handle_UpdateApplyCount);
  }
 }

public event SigDef.OnQuitGuild slot_OnQuitGuild {
  add { _onOnQuitGuild += value; }
  remove { _onOnQuitGuild -= value; 
   if (_onOnQuitGuild == null) _onOnQuitGuild = new SigDef.OnQuitGuild(SigDef.dummy_handle_OnQuitGuild);
  }
 }

public event SigDef.UpdateAttribute slot_UpdateAttribute {
  add { _onUpdateAttribute += value; }
  remove { _onUpdateAttribute -= value; 
   if (_onUpdateAttribute == null) _onUpdateAttribute = new SigDef.UpdateAttribute(SigDef.dummy_handle_UpdateAttribute);
  }
 }

public event SigDef.OnShopList slot_OnShopList {
  add { _onOnShopList += value; }
  remove { _onOnShopList -= value; 
   if (_onOnShopList == null) _onOnShopList = new SigDef.OnShopList(SigDef.dummy_handle_OnShopList);
  }
 }

public event SigDef.OnShopListOne slot_OnShopListOne {
  add { _onOnShopListOne += value; }
  remove { _onOnShopListOne -= value; 
   if (_onOnShopListOne == null) _onOnShopListOne = new SigDef.OnShopListOne(SigDef.dummy_handle_OnShopListOne);
  }
 }

public event SigDef.OnDonateCount slot_OnDonateCount {
  add { _onOnDonateCount += value; }
  remove { _onOnDonateCount -= value; 
   if (_onOnDonateCount == null) _onOnDonateCount = new SigDef.OnDonateCount(SigDef.dummy_handle_OnDonateCount);
  }
 }



/// <summary>
/// Each emit_ getter returns the field as it is now; a caller holding the result keeps calling that
/// snapshot even after later subscriptions or Clear.
/// </summary>
public SigDef.OnGuildDetailInfo emit_OnGuildDetailInfo { 
  get {return _onOnGuildDetailInfo; }
 }

public SigDef.OnGuildMemberInfo emit_OnGuildMemberInfo { 
  get {return _onOnGuildMemberInfo; }
 }

public SigDef.OnModifyNotice emit_OnModifyNotice { 
  get {return _onOnModifyNotice; }
 }

public SigDef.UpdateApplyCount emit_UpdateApplyCount { 
  get {return _onUpdateApplyCount; }
 }

public SigDef.OnQuitGuild emit_OnQuitGuild { 
  get {return _onOnQuitGuild; }
 }

public SigDef.UpdateAttribute emit_UpdateAttribute { 
  get {return _onUpdateAttribute; }
 }

public SigDef.OnShopList emit_OnShopList { 
  get {return _onOnShopList; }
 }

public SigDef.OnShopListOne emit_OnShopListOne { 
  get {return _onOnShopListOne; }
 }

/// <summary>
/// Invoking runs handlers in subscription order; if one throws, the later ones are skipped and the
/// exception reaches the caller.
/// </summary>
public SigDef.OnDonateCount emit_OnDonateCount { 
  get {return _onOnDonateCount; }
 }



/// <summary>
/// Overwrites all nine fields instead of unsubscribing handlers one by one, so every listener on
/// every guild signal is dropped; listeners that still need a signal must subscribe again
/// afterwards.
/// </summary>
public void Clear()
{
 _onOnGuildDetailInfo = new SigDef.OnGuildDetailInfo(SigDef.dummy_handle_OnGuildDetailInfo);
 _onOnGuildMemberInfo = new SigDef.OnGuildMemberInfo(SigDef.dummy_handle_OnGuildMemberInfo);
 _onOnModifyNotice = new SigDef.OnModifyNotice(SigDef.dummy_handle_OnModifyNotice);
 _onUpdateApplyCount = new SigDef.UpdateApplyCount(SigDef.dummy_handle_UpdateApplyCount);
 _onOnQuitGuild = new SigDef.OnQuitGuild(SigDef.dummy_handle_OnQuitGuild);
 _onUpdateAttribute = new SigDef.UpdateAttribute(SigDef.dummy_handle_UpdateAttribute);
 _onOnShopList = new SigDef.OnShopList(SigDef.dummy_handle_OnShopList);
 _onOnShopListOne = new SigDef.OnShopListOne(SigDef.dummy_handle_OnShopListOne);
 _onOnDonateCount = new SigDef.OnDonateCount(SigDef.dummy_handle_OnDonateCount);
}
}
}
