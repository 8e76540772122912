/*
 * Holds the local player's personality profile: praise count, self-chosen tags, impressions left
 * by friends, four base-info strings, a photo assembled from network sections and a ban waiting
 * timer. PersonalityInit loads everything from a server message, trimming and word-filtering the
 * text. Edits follow a stage-then-commit pattern: callers put pending values in the reading
 * fields, and the result methods copy them in only when the server reports success. Every change
 * is also pushed to the personality panel when one is open. EnterToLoginInitData must run before
 * use, because ClearData wipes the configured ban length that ReadConf then reloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Network;
using Network.Messages;
using Database;
using Locale;
using Common;
using PlatformHelper;

public class KingWarWorldPanelLogic {
	//logic
	//客户端暂时规则 真正的数据没定 所以在客户端限制
	private const int m_tagNumMax = 12;
	/// <summary>
	/// Cap on impressions; AddImpressionToMe drops the last entry once the list reaches this size.
	/// </summary>
	private const int m_impressionsNumMax = 50;
	private const uint m_oneHourMinutes = 60;
	private const uint m_oneDayMinutes = 24 * m_oneHourMinutes;
	private const uint m_oneWeekMinutes = 7 * m_oneDayMinutes;
	private const uint m_oneMonthMinutes = 30 * m_oneDayMinutes;
	private const uint m_oneYearMinutes = 15678000;
	private const int m_oneMinutesOfSeconds = 60;
	public static int picMaxLength = 4000000;
	public static int picEveryMaxLength = 10000;

	private byte[] m_picData;
	private uint m_praiseNum;
	private List<string> m_tags;
	private List<ImpressionInfo> m_impressions = new List<ImpressionInfo>();
	/// <summary>
	/// Index 0 is birthday, 1 location, 2 star sign and 3 signature, as filled by PersonalityInit;
	/// m_readingBaseInfo uses the same slots for staged edits.
	/// </summary>
	private string[] m_baseInfo = new string[4] {null,null,null,null};	
	public string[] m_readingBaseInfo = new string[4] {null,null,null,null};	

	private byte[] m_readingPicData;
	private string m_readingTag;

	/// <summary>
	/// Server time in seconds when the ban wait began; 0 means no wait is running.
	/// </summary>
	private ulong m_beginWaitingTime;
	private int m_waitingHour;
	private int m_confEffectiveHour;

	/// <summary>
	/// One slot per photo section, null until that section arrives.
	/// </summary>
	private List<byte>[] m_sectionPic;

	/// <summary>
	/// Converts elapsed seconds to whole hours and subtracts them from the configured length. For
	/// example, a 24-hour length started 7200 s ago gives 2 hours passed and returns 22. Once the
	/// passed hours reach the length, the getter resets the start time to 0, so this read has a
	/// side effect and later reads return 0 at once.
	/// </summary>
	public int waitingHour{ get{
			if(m_beginWaitingTime > 0){
				int tempPassTime = (int)Math.Floor((float)(GameTime.GetCurServeTime - m_beginWaitingTime) /(m_oneMinutesOfSeconds*m_oneMinutesOfSeconds));
				if(tempPassTime < 0){
					tempPassTime = 0;
				}
				if(m_confEffectiveHour <= tempPassTime){
					m_waitingHour = 0;
					m_beginWaitingTime = 0;
				}else{
					m_waitingHour = m_confEffectiveHour - (int)tempPassTime;
				}
			}else{
				m_waitingHour = 0;
			}
			return m_waitingHour;
		} }

	public string[] baseInfo{ get{return m_baseInfo;} }
	public int impressionsNumMax { get { return m_impressionsNumMax; }}
	public uint praiseNum { get { return m_praiseNum; } }
	public byte[] picData { get { return m_picData; } }

	public void SetReadingPicData(byte[] data){
		m_readingPicData = data;
	}

	public void SetReadingTagStr(string tag){
		m_readingTag = tag;
	}

	public List<string> tags { get { return m_tags; } }
	public List<ImpressionInfo> impressions { get { return m_impressions; } }

	/// <summary>
	/// The order matters: ClearData zeroes m_confEffectiveHour, so ReadConf has to run after it.
	/// </summary>
	public void EnterToLoginInitData(){
		ClearData();
		ReadConf();
	}
	private void ReadConf(){
		// The first parameter of the "banned" setup is the ban length in hours; if the setup is
		// missing, the length stays 0 and waitingHour ends any wait on its next read.
		GlobalSetup setting=GlobalSetup.Get("banned");
		if(setting != null){
			m_confEffectiveHour = setting.setpara.Get<int>(0);
	    }
	}
	public void BackToLoginClearData(){
		ClearData();
	}

	/// <summary>
	/// Impressions are cleared in place, and after PersonalityInit that list is the one taken from
	/// the server message.
	/// </summary>
	private void ClearData(){ 
		m_sectionPic = null;

		m_picData = null;
		m_praiseNum = 0;
		m_tags = null;
		if(m_impressions != null){
			m_impressions.Clear();
		}
		m_readingPicData = null;
		m_readingTag = null;
		for(int i=0; i<m_baseInfo.Length; i++){
			m_baseInfo[i] = null;
		}
		for(int i=0; i<m_readingBaseInfo.Length; i++){
			m_readingBaseInfo[i] = null;
		}
		m_beginWaitingTime = 0;
		m_waitingHour = 0;
		m_confEffectiveHour = 0;
	}

	public bool IsCanTagSelf(){
		// A null tag list counts as empty, so tagging is allowed.
		if(m_tags == null || m_tags.Count < m_tagNumMax) return true;
		return false;
	}

	/// <summary>
	/// Each string's list position becomes its uid, truncated to ushort; a null or empty input
	/// gives null, not an empty list.
	/// </summary>
	public static List<ImpressionInfo> StringToImpressionInfo(List<string> str){
		List<ImpressionInfo> info = null;
		if(str != null && str.Count > 0){
			info = new List<ImpressionInfo>();
			for(int i=0; i<str.Count; i++){
				ImpressionInfo tempTags = new ImpressionInfo();
				tempTags.m_uid = (ushort)i;
				tempTags.m_impression = str[i];
				info.Add(tempTags);
			}
		}
		if(info != null){
			info.TrimExcess();
		}
		return info;
	}
	//static function
	public static ImpressionInfo StringToImpressionInfo(string str, int index){
		ImpressionInfo info = null;
		if(str != null && !string.IsNullOrEmpty(str)){
			info = new ImpressionInfo();
			info.m_uid = (ushort)index;
			info.m_impression = str;
		}
		return info;
	}

	/// <summary>
	/// Finds the impression by uid and measures its age in minutes as server seconds / 60 minus the
	/// stored minute stamp, clamped at 0. The giver's name replaces the default "old friends" text
	/// only when the friend is known. An unknown uid leaves the age at 0 and the text null.
	/// </summary>
	public string FriendsImpressDetail(uint uid){
		string impressDetail = null;
		string tempSelfImpress = TextManager.GetText_S(TextDef.IC_ImpressionFromOldFriends);
		string tempImpress = null;
		uint tempFromTime = 0;
		if(m_impressions != null){
			for(int i=0; i<m_impressions.Count; i++){
				if(m_impressions[i].m_uid == uid){
					tempImpress = m_impressions[i].m_impression;
					int tempPassTime = (int)(GameTime.GetCurServeTime/m_oneMinutesOfSeconds - m_impressions[i].m_time);
					tempFromTime = (uint)(tempPassTime <= 0 ? 0 : tempPassTime);
					FriendInfo info = Singleton<FriendsManager>.Instance.GetFriendInfo(m_impressions[i].m_friendID);
					if(info != null){
						tempSelfImpress = info.m_friendName;
					}
					break;
				}
			}
		}
		// The age picks the bucket: under 60 minutes gives the one-hour text, under 1440 the day
		// text, under 10080 the week text, under 43200 the month text, then the year text up to
		// m_oneYearMinutes, then the ancient text. For example, 90 minutes falls in the day
		// bucket.
		if(tempFromTime < m_oneHourMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionOneHourAgo),tempImpress);
		}else if(tempFromTime >= m_oneHourMinutes && tempFromTime < m_oneDayMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionDayAgo),tempImpress);
		}else if(tempFromTime >= m_oneDayMinutes && tempFromTime < m_oneWeekMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionWeekAgo),tempImpress);
		}else if(tempFromTime >= m_oneWeekMinutes && tempFromTime < m_oneMonthMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionMonthAgo),tempImpress);
		}else if(tempFromTime >= m_oneMonthMinutes && tempFromTime < m_oneYearMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionYearAgo),tempImpress);
		}else if(tempFromTime >= m_oneYearMinutes)
		{
			impressDetail =  string.Format(TextManager.GetText_S(TextDef.IC_ImpressionFrom), 
			                               tempSelfImpress , TextManager.GetText_S(TextDef.IC_ImpressionAncientTimeAgo),tempImpress);
		}
		return impressDetail;
	}

	/// <summary>
	/// Keeps the message's own tag and impression lists rather than copies, trimming each entry and
	/// then word-filtering it; the filter runs even on null or empty entries.
	/// </summary>
	public void PersonalityInit(GS2U_SendPlayerPersonalityInfo msg){
		m_praiseNum = msg.m_praiseNum;
		m_tags = msg.m_tags;
		if(m_tags != null){
			for(int i=0; i<m_tags.Count; i++){
				if(!string.IsNullOrEmpty(m_tags[i]))
				{
					m_tags[i] = m_tags[i].Trim();
				}
				m_tags[i] = WordFilter.ReplaceKeyWords(m_tags[i]);
			}
		}
		if(msg.m_impressions != null)
		{
			if(msg.m_impressions != null){
				for(int i=0; i<msg.m_impressions.Count ; i++){
					if(!string.IsNullOrEmpty(msg.m_impressions[i].m_impression)){
						msg.m_impressions[i].m_impression = msg.m_impressions[i].m_impression.Trim();
					}
					msg.m_impressions[i].m_impression = WordFilter.ReplaceKeyWords(msg.m_impressions[i].m_impression);
				}
			}
		}
		m_impressions = msg.m_impressions;

		if(!string.IsNullOrEmpty(msg.m_birthday)){
			msg.m_birthday = msg.m_birthday.Trim();
		}

		if(!string.IsNullOrEmpty(msg.m_location)){
			msg.m_location = msg.m_location.Trim();
		}
		if(!string.IsNullOrEmpty(msg.m_starSign))
		{
			msg.m_starSign = msg.m_starSign.Trim();
		}
		if(!string.IsNullOrEmpty(msg.m_sign))
		{
			msg.m_sign = msg.m_sign.Trim();
		}
		m_baseInfo[0] = WordFilter.ReplaceKeyWords(msg.m_birthday);	
		m_baseInfo[1] = WordFilter.ReplaceKeyWords(msg.m_location);
		m_baseInfo[2] = WordFilter.ReplaceKeyWords(msg.m_starSign);
		m_baseInfo[3] = WordFilter.ReplaceKeyWords(msg.m_sign);

		// The server's forbidden time becomes the start of the wait that waitingHour counts down.
		m_beginWaitingTime = msg.m_forbiddenTime;
	}	

	/// <summary>
	/// Called for each received section; the section array is rebuilt when the section count
	/// changes or after a photo completes, so sections already received are kept otherwise.
	/// </summary>
	public void InitLoadingPhoto(UpLoadingPhoto msg){
		// A non-positive section count discards any partly assembled photo.
		if(msg.m_sectionNum <= 0){
			m_sectionPic = null;
			return;
		}
		if(m_sectionPic == null || m_sectionPic.Length != msg.m_sectionNum)
		{
			m_sectionPic = new List<byte>[msg.m_sectionNum];
		}
		// m_picData takes the result even while sections are missing, so it is null (and hasPhoto
		// false) until the last section arrives. For example, with three sections, receiving 0 and
		// 2 leaves it null, and receiving 1 joins all three and releases the section array.
		m_picData = LinkPhotoData(m_sectionPic, msg);
		if(m_picData != null){
			m_sectionPic = null;
		}
	}

	/// <summary>
	/// Stores the message's bytes at its section index, ignoring indices outside the array, then
	/// joins every section in index order once none are missing.
	/// </summary>
	public static byte[] LinkPhotoData(List<byte>[] sectionPic, UpLoadingPhoto msg){ 
		byte[] data = null;
		if(sectionPic != null && msg != null)
		{
			if(msg.m_sectionIndex >= 0 && msg.m_sectionIndex < sectionPic.Length){
				sectionPic[msg.m_sectionIndex] = msg.m_data;
			}
			if(CheckPhotoComplete(sectionPic)){
				List<byte> totalData = new List<byte>();
				for(int i=0; i<sectionPic.Length; i++){
					totalData.AddRange(sectionPic[i]);
				}
				data = totalData.ToArray();
			}
		}
		return data;
	}

	/// <summary>
	/// A null array counts as incomplete; a zero-length array counts as complete because the loop
	/// never runs.
	/// </summary>
	public static bool CheckPhotoComplete(List<byte>[] sectionPic){
		bool result = false;
		if(sectionPic != null){
			result = true;
			for(int i=0 ; i<sectionPic.Length ; i++){
				if(sectionPic[i] == null){
					result = false;
					break;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Commits the staged picture only on success; a failure keeps the previous photo.
	/// </summary>
	public void UpLoadingPhotoResult(bool result){
		if(result && m_readingPicData != null){
			m_picData = m_readingPicData;
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.IC_UploadPhotoSucced), null, null);
		}
	}

	/// <summary>
	/// The type is 1-based: 1 to 4 copy staged slots 0 to 3, and any other value is ignored.
	/// </summary>
	public void BaseInfoChange(int type){
		if(type -1 < m_baseInfo.Length && type -1 >= 0){
			m_baseInfo[type - 1] = m_readingBaseInfo[type - 1];
		}
	}

	/// <summary>
	/// Increments locally and pushes the new count to whichever of the two panels is open.
	/// </summary>
	public void ChangePraiseNum(){
		m_praiseNum++;
		PersonalityPanel logicPer = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
		if(logicPer != null){
			logicPer.PaiseNum(m_praiseNum);
		}
		KingAttributePanel logicKing = Singleton<SinglePanelMgr>.Instance.TryGetKingAttributePanel;
		if(logicKing != null)
		{
			logicKing.PaiseNum(m_praiseNum);
		}
	}

	/// <summary>
	/// The panel is told to remove the same index, so its row order must mirror m_tags.
	/// </summary>
	public void DeleteTag(int index){
		if(m_tags != null && m_tags.Count > index && index >= 0){
			m_tags.RemoveAt(index);
			PersonalityPanel per = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
			if(per != null){
				per.DeleteTags(TagType.Tag,index);
			}
		}
	}

	/// <summary>
	/// An unknown uid gives -1, which fails the bounds check, so nothing is removed.
	/// </summary>
	public void DeleteImpression(uint uid){
		int index = FindIndexFromUID(uid);
		if(m_impressions != null && m_impressions.Count > index && index >= 0){
			m_impressions.RemoveAt(index);
			PersonalityPanel per = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
			if(per != null)
			{
				per.DeleteTags(TagType.Impression,index);
			}
		}
	}

	public void SetWaitingTime(ulong value){
		m_beginWaitingTime = value;
	}

	private int FindIndexFromUID(uint uid){
		int index = -1;
		if(m_impressions != null ){
			for(int i=0; i<m_impressions.Count; i++){
				if(m_impressions[i].m_uid == uid){
					index = i;
					break;
				}
			}
		}
		return index;
	}

	/// <summary>
	/// A confirmed tag goes to the front of the list, but only while fewer than 12 exist; the panel
	/// receives it wrapped with uid 0.
	/// </summary>
	public void AddTagResult(bool result){
		if(result && !string.IsNullOrEmpty(m_readingTag)){
			if(m_tags == null){
				m_tags = new List<string>();
			}
			if(m_tags.Count < m_tagNumMax){	
				m_tags = AddvalueAtListFirst<string>(m_tags,m_readingTag);
				PersonalityPanel per = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
				if(per != null){
					per.AddTags(TagType.Tag,StringToImpressionInfo(m_readingTag, 0));
				}
			}
		}
	}

	public void AddImpressionToMe(GS2U_GainImpression msg){
		if(m_impressions == null){
			m_impressions = new List<ImpressionInfo>();
		}
		PersonalityPanel per = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
		// At the cap, the last entry is removed before the new one is inserted at the front, so
		// the count stays at 50.
		if(m_impressions.Count >= m_impressionsNumMax){
			int removeTag = m_impressions.Count - 1;
			m_impressions.RemoveAt(removeTag);
			if(per != null){
				per.DeleteTags(TagType.Impression, removeTag);
			}
		}

		// The filter rewrites the message's own impression text before it is stored and shown.
		msg.m_impression.m_impression = WordFilter.ReplaceKeyWords(msg.m_impression.m_impression);
		m_impressions = AddvalueAtListFirst<ImpressionInfo>(m_impressions, msg.m_impression);
		if(per != null){
			per.AddTags(TagType.Impression, msg.m_impression);
		}
	}

	/// <summary>
	/// Builds a new list with the value first and the old items after it; a null list returns null,
	/// so the value is lost.
	/// </summary>
	public static List<T> AddvalueAtListFirst<T>(List<T> list, T value){
		List<T> info = null;
		if(list != null ){
			info = new List<T>();
			info.Add(value);
			for(int i=0; i<list.Count; i++){
				info.Add(list[i]);
			}
		}
		return info;
	}
	
	public void Tick( float delatime ) {
	}

	/// <summary>
	/// Forwards to the panel only when the path matches the device's photo path, so other picture
	/// results are ignored.
	/// </summary>
	public static void GetPictureDoneFromLocal(string filePath){
		if(!string.IsNullOrEmpty(filePath))
		{
			if(string.Compare(DevicesOperator.photoPath, filePath) == 0)
			{
				PersonalityPanel per = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
				if(per != null)
				{
					per.GetPictureDone(filePath);
				}
			}
		}
	}

	/// <summary>
	/// Reads the photo held by the PanelLogicManager's personality logic instance, not by any
	/// instance the caller holds.
	/// </summary>
	public static bool hasPhoto{
		get{
			return Singleton<PanelLogicManager>.Instance.personalityPanelLogic.picData != null ? true : false;
		}
	}
}
