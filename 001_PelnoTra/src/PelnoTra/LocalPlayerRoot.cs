/*
 * Lazily creates a named holder object under Common.Root.root, whose first child is treated as the
 * local player. BindInstance and UnbindInstance attach and detach instances, and Destroy tears the
 * holder down.
 */
using UnityEngine;

namespace PelnoTra
{
	// LocalPlayer节点，用于判断本地玩家的各种事件
	public static class LocalPlayerRoot
	{
		const string LocalPlayerRootName = "[LocalPlayer]";

		// 缓存的节点数据
		static UnityEngine.Transform _root = null;

		static UnityEngine.GameObject _node;
		public static UnityEngine.GameObject node
		{
			get
			{
				// Unity's overloaded null check also matches a destroyed object, so a fresh holder
				// is created after Destroy.
				if( _node == null )
				{
					_node = new UnityEngine.GameObject( LocalPlayerRootName );
					_root = _node.transform;
					_root.parent = Common.Root.root;
				}

				return _node;
			}
		}

		public static UnityEngine.Transform root
		{
			get
			{
				if (_root == null)
				{
					_root = node.transform;
				}
				return _root;
			}
		}

		public static UnityEngine.Transform player
		{
			get
			{
				UnityEngine.Transform trans = root;
				// When several instances are bound, only the first child counts as the player.
				if( ( trans != null) && ( trans.childCount > 0 ) )
				{
					return trans.GetChild( 0 );
				}

				return null;
			}
		}

		public static void Destroy()
		{
			LPersistentData.Clear();

			if( _node != null )
			{
				GameObject.Destroy( _node );
				_node = null;
				_root = null;
			}
		}

		public static void BindInstance( Transform instance )
		{
			instance.parent = root;
		}

		// 清空节点数据
		public static Transform UnbindInstance()
		{
			// Children are detached to the scene root rather than destroyed; the result is always
			// null.
			if( _root != null)
			{
				while( _root.childCount > 0)
				{
					// 清空索引
					UnityEngine.Transform remove = _root.GetChild( 0 );
					remove.parent = null;
				}
			}

			return null;
		}
	}
}
