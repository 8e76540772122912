/*
 * Keeps configuration as static state: a lazily loaded global file and a list of group files
 * indexed by GroupId. The global file is cached only after a successful load, Reload replaces it
 * only on success, and Destroy clears both caches so the next access loads again.
 */
using Common;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConfigManager
{
	public enum GroupId
	{
		Group0,
	}

	/// <summary>
	/// One load path per GroupId value; GetConfig rejects ids at or beyond its length.
	/// </summary>
	private static string[] m_groupPath;

	private static string m_globalConfigPath
	{
		get
		{
			return FileUtils.Config_GlobalConfigPath;
		}
	}

	private static ConfigFile m_globalConfigFile;

	private static List<ConfigFile> m_configGroup;

	public static ConfigFile global
	{
		get
		{
			// A failed load leaves the field null, so later accesses retry and callers may receive
			// null.
			if (ConfigManager.m_globalConfigFile == null)
			{
				ConfigFile configFile = new ConfigFile();
				if (!configFile.Load(ConfigManager.m_globalConfigPath))
				{
					Debug.LogError(string.Format("Load config file \"{0}\" failed!", ConfigManager.m_globalConfigPath));
				}
				else
				{
					ConfigManager.m_globalConfigFile = configFile;
				}
			}
			return ConfigManager.m_globalConfigFile;
		}
	}

	public static void Create()
	{
		ConfigFile global = ConfigManager.global;
	}

	public static void Destroy()
	{
		ConfigManager.m_globalConfigFile = null;
		ConfigManager.m_configGroup = null;
	}

	public static ConfigFile GetConfig(ConfigManager.GroupId id)
	{
		if ((int)id >= ConfigManager.m_groupPath.Length)
		{
			Debug.LogError(string.Format("Invalid config group id:{0}", id));
			return null;
		}
		// Each call loads a fresh file; a failed load returns null without touching the list.
		ConfigFile configFile = new ConfigFile();
		if (configFile.Load(ConfigManager.m_groupPath[(int)id]))
		{
			if (ConfigManager.m_configGroup == null)
			{
				ConfigManager.m_configGroup = new List<ConfigFile>();
			}
			// Pads with nulls so the id is a valid index: id 0 on an empty list adds one null,
			// which is then overwritten.
			if (ConfigManager.m_configGroup.Count <= (int)id)
			{
				for (int i = ConfigManager.m_configGroup.Count; i <= (int)id; i++)
				{
					ConfigManager.m_configGroup.Add(null);
				}
			}
			ConfigManager.m_configGroup[(int)id] = configFile;
			return configFile;
		}
		return null;
	}

	public static void Reload(bool all = false)
	{
		ConfigFile configFile = new ConfigFile();
		// On failure the previously cached global file stays in place.
		if (!configFile.Load(ConfigManager.m_globalConfigPath))
		{
			Debug.LogException(new Exception("Load global config failed"));
		}
		else
		{
			ConfigManager.m_globalConfigFile = configFile;
		}
		if (all)
		{
			ConfigManager.m_configGroup = null;
		}
	}

	static ConfigManager()
	{
		ConfigManager.m_groupPath = new string[]
		{
			string.Empty
		};
		ConfigManager.m_globalConfigFile = null;
		ConfigManager.m_configGroup = null;
	}
}
