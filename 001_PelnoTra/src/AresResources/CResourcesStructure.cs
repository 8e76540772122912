/*
 * Declares plain data holders for resource bookkeeping and one platform check. FileStructure
 * groups a file code and a list of path codes with one asset list per Unity and UI asset kind.
 * FileClasses describes one file by type, code, origin path and assets path. ResourcesClasses
 * pairs version and platform settings with a map of uint codes to FileClasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using AresResources;


namespace AresResources
{
	public class FileStructure
	{
		public uint	m_fileCode;
		public List<uint> m_pathList = new List<uint>();

		public List<Texture> m_textureList;
		public List<Material> m_materialList;
		public List<Mesh> m_meshList;
		public List<AudioClip> m_audioClipList;
		public List<RuntimeAnimatorController>	m_animatorControllerList;
		public List<AnimationClip>				m_animationClipList;
		public List<UIAtlas> m_atlasList;
		public List<UIFont> m_fontList;
	}

	public class FileClasses
	{
		public ClassesType m_type;
		public uint m_fileCode;
		public string m_originPath;
		public string m_assetsPath;
    }

	public class ResourcesClasses
	{
		public Version					m_resVersion;
		public Version					m_appVersion;
		public BUSINESSPLATFORMTYPE		m_businessType;
		/// <summary>
		/// Device and language start as BB10 and CHS until set otherwise.
		/// </summary>
		public AresBuildTarget			m_deviceType = AresBuildTarget.BB10;
		public LANGUAGEPLATFORMTYPE		m_languageType = LANGUAGEPLATFORMTYPE.CHS;
		public Dictionary<uint, FileClasses> m_fileList = new Dictionary<uint, FileClasses>();
    }

	//检查平台类型是否是用户指定的类型
	public class PlatformTypeCompare
	{
		/// <summary>
		/// Only PlatformType.Liulian can match: it is true when the local version's platform name
		/// equals the fixed string exactly, with an ordinal, case-sensitive compare. Every other
		/// type returns false.
		/// </summary>
		public static bool PlatformTypeIsSame(AresResources.PlatformType type)
		{
			bool isSame = false;

			switch (type)
			{
				case PlatformType.Liulian:
				{
					isSame = (string.Equals(Singleton<LocalVersion>.Instance.platformName,"61yx"));
				}
				break;
				default:
				break;
			}

			return isSame;
		}
	}
}
