/*
 * Defines the steps of a movement plan. Each SubGole carries a state and answers DoGoleDoneCheck,
 * which subclasses replace with checks on the current map or the player's position. DoExit is a
 * hook that does nothing in the base class.
 */
using UnityEngine;
using Common;
using UICommon;
using Database;
using Network;
using PelnoTra;
using Network.Messages;

namespace NewMission
{
	public class SubGole
	{
		protected SubGoleState m_state;

		public SubGole()
		{
			
		}

		public SubGoleState State
		{
			get { return m_state; }
			set { m_state = value; }
		}

		/// <summary>
		/// Base check: done only once State has been set to Done.
		/// </summary>
		public virtual bool DoGoleDoneCheck()
		{
			return m_state == SubGoleState.Done ? true : false;
		}

		public virtual void DoExit()
		{

		}
	}

	/// <summary>
	/// 移动子目标类
	/// </summary>
	public class MoveGole : SubGole
	{
		private Vector3 m_targetPos;

		public MoveGole(Vector3 targetPos)
		{
			m_targetPos = targetPos;
		}

		public Vector3 TargetPos
		{
			get { return m_targetPos; }
		}
	}
	/// <summary>
	/// 移动到相应的地图去
	/// </summary>
	public class MoveToMapGole : MoveGole
	{
		private string m_nextMap;

		public MoveToMapGole(Vector3 targetPos,string nextMap):base(targetPos)
		{
			m_state = SubGoleState.MoveToMap;
			m_nextMap = nextMap;
		}

		/// <summary>
		/// Done once the active scene's map record has the target map's name; an active scene is
		/// required.
		/// </summary>
		public override bool DoGoleDoneCheck()
		{
			Database.Mapsetting scene = Database.Mapsetting.Get(WorldState.activeScene.mapId);
			if (scene != null && scene.name == m_nextMap)			
				return true;		
			return false;
		}
	}

	/// <summary>
	/// 移动到相应的位置子目标
	/// </summary>
	public class MoveToPoistionGole : MoveGole
	{
		public MoveToPoistionGole(Vector3 targetPos):base(targetPos)
		{
			m_state = SubGoleState.MoveToPosition;
		}

		public override bool DoGoleDoneCheck()
		{
			Scene scene = WorldState.activeScene;
			if (scene != null)
			{
				PelroTo.ActionCmdController pcontroller = scene.GetLocalPlayerController();
				if (pcontroller != null)
				{
					PlayerController lpcontroller = pcontroller as PlayerController;
					LocalPlayer lPlayer = scene.GetLocalPlayer();
					if (lPlayer != null && lPlayer.transform != null)
					{
						Vector3 localPlayerPos = lPlayer.position;
						// The player's y is replaced by the target's y, so only horizontal
						// distance counts. Example: target (10, 5, 10) and player (11, 0, 11) are
						// about 1.41 apart, below 2, so the step is done.
						Vector3 targetPos = new Vector3(localPlayerPos.x, TargetPos.y, lPlayer.position.z);

						if ((Vector3.Distance(TargetPos,targetPos) < 2.0))
							return true;
					}
				}
			}
			return false;
		}
	}

	/// <summary>
	/// 因为要区分寻路和落地操作动作由行为控制器执行,飞行到相应的藏宝图
	/// </summary>
	public class FlyToTreasureMapGole : SubGole
	{
		private const string StarPoint = "StartPoint1";
		uint m_mapId;
		public FlyToTreasureMapGole(uint mapId)
		{
			m_mapId = mapId;
			// Starts as Done, so its check passes at once; the transfer request is sent only from
			// DoExit.
			m_state = SubGoleState.Done;
		}

		/// <summary>
		/// Sends a dig transfer request to the server with the stored map id and the start waypoint
		/// name.
		/// </summary>
		public override void DoExit()
		{
			U2GS_DigTransferMap req = new U2GS_DigTransferMap();
			req.m_mapId = this.m_mapId;
			req.m_waypointName = StarPoint;
			Networker.Instance.SendMessage(req);			
		}
	}
}
