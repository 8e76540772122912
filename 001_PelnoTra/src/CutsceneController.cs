/*
 * Spawns and tracks the temporary characters a cutscene needs, and offers path-based helpers that
 * show or hide objects, toggle components and place transforms. Awake finds the actor category
 * roots. Initialize stores the scene that CreatePlayer reads from and that every Create call
 * passes to the new actor. Each successful Create registers the actor in m_actors under a fresh
 * code from GenCode. Tick updates the registered actors, and the Destroy methods and Uninitialize
 * release them and remove them from the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using PelnoTra;
using PelnoTra.Cutscene;

/// <summary>
/// Awake and OnDestroy also run in the editor, so the roots are resolved and the actors released
/// outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class CutsceneController : MonoBehaviour
{
	private Transform	m_actorRoot = null;
	private Transform	m_actorNpcRoot = null;
	private Transform	m_actorPlayerRoot = null;
	private Transform	m_actorMonsterRoot = null;
	private Transform	m_actorPetRoot = null;
	private Scene		m_scene = null;
	private uint		m_codeGen = 0u;

	/// <summary>
	/// Holds each actor created here, keyed by the code in its init info; the Destroy methods look
	/// entries up by that code.
	/// </summary>
	private Dictionary<ulong, Character>	m_actors = new Dictionary<ulong, Character>();

	public PelnoTra.Scene scene
	{
		get { return m_scene; }
	}

	private void Awake()
	{
		// Npc, player and monster actors are parented under these roots, while pets go under a
		// parent supplied by the caller.
		m_actorRoot = UnityUtils.RequireChildTransform(transform, "[Actors]");
		m_actorNpcRoot = UnityUtils.RequireChildTransform(m_actorRoot, "[Npc]");
		m_actorPlayerRoot = UnityUtils.RequireChildTransform(m_actorRoot, "[Player]");
		m_actorMonsterRoot = UnityUtils.RequireChildTransform(m_actorRoot, "[Monster]");
		m_actorPetRoot = UnityUtils.RequireChildTransform(m_actorRoot, "[Pet]");
	}
	private void OnDestroy()
	{
		Uninitialize();
	}
	private uint GenCode()
	{
		// Pre-increments, so codes run 1, 2, 3 and so on, and each create call uses up a new one,
		// even when creation fails.
		return ++m_codeGen;
	}

    public void Initialize(Scene scene)
	{
		m_scene = scene;
	}

	public void Uninitialize()
	{
		if (m_actors != null)
		{
			foreach (var pair in m_actors)
			{
				pair.Value.Uninitialize();
			}
			m_actors.Clear();
			m_actors = null;
		}
	}

	public void ActiveGameObject(string path)
	{
		var t = UnityUtils.Find(path);
		if (t != null)
			t.gameObject.SetActive(true);
	}
	public void InactiveGameObject(string path)
	{
		var t = UnityUtils.Find(path);
		if (t != null)
			t.gameObject.SetActive(false);
	}
	private static void InitActorComponents(Transform model)
	{
		UnityUtils.RequireComponent<FS_ShadowSimple>(model.gameObject);
	}
	public void EnableComponent(string pathWithName)
	{
		// Expects "objectPath:ComponentType", for example "Hud/Panel:Animator"; a string that does
		// not split into exactly two parts is ignored.
		var split = pathWithName.Split(':');
		if (split.Length == 2)
		{
			// GameObject.Find only finds active objects, and only components that derive from
			// Behaviour can be toggled, so a missing object, a missing component or a
			// non-Behaviour component such as a renderer is skipped without any message.
			var gameObj = GameObject.Find(split[0]);
			if (gameObj != null)
			{
				var component = gameObj.GetComponent(split[1]);
				if (component != null)
				{
					var behavior = component as Behaviour;
					if (behavior != null)
					{
						behavior.enabled = true;
					}
				}
			}
		}
	}
	public void DisableComponent(string pathWithName)
	{
		var split = pathWithName.Split(':');
		if (split.Length == 2)
		{
			var gameObj = GameObject.Find(split[0]);
			if (gameObj != null)
			{
				var component = gameObj.GetComponent(split[1]);
				if (component != null)
				{
					var behavior = component as Behaviour;
					if (behavior != null)
					{
						behavior.enabled = false;
					}
				}
			}
		}
	}
	public static void PlaceObjectAt(Transform obj, string placePath)
	{
		var place = UnityUtils.Find(placePath);
		if (place)
		{
			// Reparents the object under the found place, snaps it to the place's origin and
			// resets its world rotation; if the path is not found, the object is left unchanged.
			obj.parent = place;
			obj.localPosition = Vector3.zero;
			obj.rotation = Quaternion.identity;
		}
	}
	public static void PlaceObjectLookAt(Transform obj, string placePath, string lookAtPath)
	{
		var place = UnityUtils.Find(placePath);
		var lookAt = UnityUtils.Find(lookAtPath);
		if (place && lookAt)
		{
			obj.parent = place;
			obj.localPosition = Vector3.zero;
			obj.rotation = Quaternion.identity;
			// The direction is flattened to the horizontal plane, so the object only turns about
			// the vertical axis and stays upright; for example, a place at (0,0,0) and a target at
			// (3,5,4) give a facing of (0.6,0,0.8).
			Vector3 v = lookAt.position - place.position;
			v.y = 0f;
			v.Normalize();
			obj.rotation = Quaternion.LookRotation(v, Vector3.up);
		}
	}

	public PlayerActor CreatePlayer(string name, float x, float z)
	{
		var localPlayer = scene.GetLocalPlayer();
		if (localPlayer != null)
		{
			var info = new RoleLoader.PlayerInitInfo();
			info.m_code = GenCode();
			// A coordinate of zero or below falls back to the local player's own position, so
			// CreatePlayer("", 0, 12) keeps the player's x but uses z 12.
			info.m_x = x > 0.0f ? x : localPlayer.position.x;
			info.m_z = z > 0.0f ? z : localPlayer.position.z;
			info.m_career = (sbyte)localPlayer.props.GetBaseProp<int>(RolebaseAttribute.Career);
			info.m_mountID = localPlayer.props.GetBaseProp<int>(RolebaseAttribute.MountModelID);
			info.m_speed = localPlayer.props.GetBattleProp(AllBattleProp.Movespeed);
			if (string.IsNullOrEmpty(name))
			{
				info.m_name = localPlayer.props.GetBaseProp<string>(RolebaseAttribute.Name);
			}
			else
			{
				info.m_name = name;
			}

			// 主角外形属性
			info.m_visible_equips = localPlayer.GetNetFormatVisualEquips();
			info.m_refine_levels = localPlayer.GetNetFormatRefineLevels();

			var playerActor = new PlayerActor();
			if (playerActor.Initialize(scene, info))
			{
				// The GameObject takes the name argument as passed, while info.m_name falls back
				// to the local player's name when that argument is empty.
				playerActor.gameObject.name = name;
			    playerActor.gameObject.transform.parent = m_actorPlayerRoot;
	            playerActor.SetDirection(localPlayer.GetFacingDirection(), false, true);
				m_actors.Add(info.m_code, playerActor);
				return playerActor;
			}
			playerActor.Uninitialize();
		}
		return null;
	}
	public MonsterActor CreateMonster(uint monsterId, string name, float x, float z)
	{
		var monster = Database.Monster.Get((int)monsterId);
		if (monster == null)
			return null;
		var info = new RoleLoader.MonsterInitInfo();
		info.m_id = monsterId;
		info.m_x = x;
		info.m_z = z;
        info.m_speed = monster.MoveSpeed;
		info.m_code = GenCode();
		if (string.IsNullOrEmpty(name))
		{
			name = info.MakeName();
		}
		// Any exception during creation or registration is caught and turned into a null return,
		// the same result as a failed Initialize.
		try
		{
			var monsterActor = new MonsterActor();
			if (monsterActor.Initialize(scene, info))
			{
				monsterActor.gameObject.name = name;
                monsterActor.gameObject.transform.parent = m_actorMonsterRoot;
                m_actors.Add(info.m_code, monsterActor);
				return monsterActor;
			}
            monsterActor.Uninitialize();
		}
		catch (Exception)
		{
		}
		return null;
	}
	public NpcActor CreateNpc(uint npcId, string name, float x, float z)
	{
		var npc = Database.Npc.Get((int)npcId);
		if (npc == null)
			return null;
		var info = new RoleLoader.NpcInitInfo();
		info.m_id = npcId;
		info.m_x = x;
		info.m_z = z;
		info.m_code = GenCode();
		if (string.IsNullOrEmpty(name))
		{
			name = info.MakeName();
		}
		try
		{
			var npcActor = new NpcActor();
			if (npcActor.Initialize(scene, info))
			{
				npcActor.gameObject.name = name;
				npcActor.gameObject.transform.parent = m_actorNpcRoot;
				m_actors.Add(info.m_code, npcActor);
				return npcActor;
			}
			npcActor.Uninitialize();
		}
		catch (Exception)
		{
		}
		return null;
	}
    public PetActor CreatePet(uint petId, string name, float x, float z, Transform parent)
    {
        var pet = Database.Pet.Get((int)petId);
        if (pet == null)
            return null;
        var info = new RoleLoader.PetInitInfo();
        info.m_id = petId;
        info.m_x = x;
        info.m_z = z;
        info.m_code = GenCode();
        if (string.IsNullOrEmpty(name))
        {
            name = info.MakeName();
        }
        try
        {
            var petActor = new PetActor();
            if (petActor.Initialize(scene, info))
            {
                petActor.gameObject.name = name;
                // Unlike the other actors, a pet is attached to the given parent and takes on the
                // parent's local rotation.
                petActor.gameObject.transform.parent = parent;
                petActor.transform.localRotation = parent.transform.localRotation;
                m_actors.Add(info.m_code, petActor);
                return petActor;
            }
            petActor.Uninitialize();
        }
        catch (Exception)
        {
        }
        return null;
    }
	public bool DestroyActorById(uint id)
	{
		Character actor = null;
		// Besides the key lookup, the stored actor's own code must equal id; otherwise nothing is
		// destroyed and false is returned.
		if (m_actors.TryGetValue(id, out actor) && actor != null && id == actor.code)
		{
			actor.Uninitialize();
			m_actors.Remove(id);
			return true;
		}
		return false;
	}
	public bool DestroyActor(Character actor)
	{
		Character actorInDict;
		// Destroys only the exact instance registered under its code; a different actor object
		// that carries the same code returns false.
		if (m_actors.TryGetValue(actor.code, out actorInDict) && actorInDict == actor)
		{
			var code = actor.code;
			actor.Uninitialize();
			m_actors.Remove(code);
			return true;
		}
		return false;
	}
	public void DestroyAllActors()
	{
		foreach (var actor in m_actors.Values)
		{
			actor.Uninitialize();
		}
		m_actors.Clear();
	}
	public void Tick(float deltaTime)
	{
		if (m_actors.Count > 0)
		{
			foreach (var pair in m_actors)
			{
				var actor = pair.Value;
				if (actor.transform != null)
				{
					actor.Update(deltaTime);
				}
			}
		}
	}
}
