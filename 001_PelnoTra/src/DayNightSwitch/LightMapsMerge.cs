/*
 * Blends each pair of baked lightmaps on the GPU over a short time, then installs the target set
 * as the scene's real lightmaps. m_lightMaps holds the source maps in its first half and the
 * targets in its second. BeginChange builds one render texture, material and wrapping texture per
 * pair, then starts ChangeLightMaps, which blits each pair with a rising _Factor. Low and Normal
 * settings, or a map change under way on DayNightManager, skip blending and write the targets at
 * once. Finishing the blend, EndMerge and the map-change signal each destroy the component, and
 * OnDestroy frees the GPU objects it made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DayNightSwitch
{
	/// <summary>
	/// 做过矫正使得性能消耗均匀,主要针对的是iPad3,手机也用此方法
	/// 基本原理:两张光照贴图之间做线性差值,然后达到看起来是平滑变化的效果
	/// 具体做法:将两张光照贴图置入Shader中做一个差值,将差值的贴图作为喝一张光照贴图rt1,然后将其赋给光照贴图,
	/// 再将两张光照贴图依次进行上述运算,而为使得计算过程不造成看起来的瞬间变化,在Shader里做了一个缓动以使得在计算的时候依旧用上张图,
	/// 待计算完毕后再切换到新的光照贴图
	/// </summary>
	public class LightMapsMerge : MonoBehaviour
	{
		/// <summary>
		/// The integer values double as keys of m_settingDict.
		/// </summary>
		public enum PerformanceSetting
		{
			Low = 1,
			Normal = 2,
			High = 3,
		}

		/// <summary>
		/// Used here only as the key for the High resolution in m_settingDict.
		/// </summary>
		private const int LightMapCount = 3;
		/// <summary>
		/// Base duration in seconds, which BeginChange divides by 60 or 30 to get the blend
		/// interval.
		/// </summary>
		public const float MaxChangeTime = 3f;
		/// <summary>
		/// One render target per pair, where index i holds the blend of m_lightMaps[i] toward
		/// m_lightMaps[i + half].
		/// </summary>
		private RenderTexture[] m_rt;
		/// <summary>
		/// Source maps first and target maps second, in equal halves: with 6 entries, 0–2 blend
		/// toward 3–5.
		/// </summary>
		public List<Texture2D> m_lightMaps;
		private Shader m_renderShader;
		private Material[] m_mats;
		/// <summary>
		/// Texture2D wrappers around the native textures of m_rt, used as Blit sources.
		/// </summary>
		private Texture2D[] m_textures;
		// 贴图分辨率设置
		private static Dictionary<int, int[]> m_settingDict = new Dictionary<int, int[]>()
		{
			{LightMapCount, new int[]{512, 512}},
			{2, new int[]{256, 256}},
			{1, new int[]{128, 128}},
		};

		void Awake()
		{
			// Removed again in OnDestroy, so a map change during blending stops the blend and
			// installs the targets.
			Game.Sig.scene.slot_ChangeMap += OnChangeMap;
		}

		void OnDestroy()
		{
			Game.Sig.scene.slot_ChangeMap -= OnChangeMap;
			// The three arrays may be null or of different lengths (m_textures exists only once
			// BeginChange passed its checks), so the loop runs to the longest and checks each
			// array per index.
			var maxLen = 0;
			if (m_rt != null)
				maxLen = Math.Max(maxLen, m_rt.Length);
			if (m_mats != null)
				maxLen = Math.Max(maxLen, m_mats.Length);
			if (m_textures != null)
				maxLen = Math.Max(maxLen, m_textures.Length);
			for (int i = 0; i < maxLen; ++i)
			{
				// A render texture that is still RenderTexture.active is neither released nor
				// destroyed.
				if (m_rt != null && m_rt.Length > i && m_rt[i] != null && RenderTexture.active != m_rt[i])
				{
                    m_rt[i].Release();
					GameObject.Destroy(m_rt[i]);
					m_rt[i] = null;
				}
				if (m_mats != null && m_mats.Length > i)
				{
					var m = m_mats[i];
					m_mats[i] = null;
					if (m != null) GameObject.Destroy(m);
				}
				if (m_textures != null && m_textures.Length > i)
				{
					var t = m_textures[i];
					m_textures[i] = null;
					if (t != null) GameObject.Destroy(t);
				}
			}
			if (m_lightMaps != null)
				m_lightMaps.Clear();
			GCUtils.RunUnloadAssets();
		}

		/// <summary>
		/// 初始化贴图材质等
		/// </summary>
		private void Initialize(PerformanceSetting setting)
		{
			// 低端机不用走合并的方式
			if ((setting == PerformanceSetting.Low || setting == PerformanceSetting.Normal || Singleton<DayNightManager>.Instance.IsChangeMap))
				return;

			// Count >> 1 gives the number of pairs, so 6 maps give 3.
			var lightMapCount = m_lightMaps.Count >> 1;
			// 初始化一张渲染贴图，用来显示运算出来的光照贴图
			if (m_rt == null && m_lightMaps != null)
			{
				m_rt = new RenderTexture[lightMapCount];
				int[] settings = null;
				// For High, key 3 yields 512 × 512; a missing key leaves settings null and falls
				// to the 512 × 512 default below.
				m_settingDict.TryGetValue((int)setting, out settings);
				for (int i = 0; i < m_rt.Length; ++i)
				{
					if (settings != null && settings.Length > 1)
						m_rt[i] = new RenderTexture(settings[0], settings[1], 0, RenderTextureFormat.ARGB32);
					else
						m_rt[i] = new RenderTexture(512, 512, 0, RenderTextureFormat.ARGB32);
					m_rt[i].filterMode = FilterMode.Point;
					m_rt[i].wrapMode = TextureWrapMode.Clamp;
					m_rt[i].Create();
				}

			}
			// Shader.Find returns null if the shader is not available, and then no materials are
			// made and BeginChange skips the pairing block.
			m_renderShader = Shader.Find("Ares/lightmapped/LightMapMerge");
			// Because of the null checks, later calls reuse the render textures and materials made
			// on the first call.
			if (m_mats == null && m_lightMaps != null && m_renderShader != null)
			{
				m_mats = new Material[lightMapCount];
				for (int i = 0; i < m_mats.Length; ++i)
				{
					m_mats[i] = new Material(m_renderShader);
				}
			}
		}

        /// <summary>
        /// Either installs the target maps at once and destroys the component, or points each
        /// material's _FromTex and _ToTex at one pair and starts the blend coroutine.
        /// </summary>
        public void BeginChange(PerformanceSetting setting = PerformanceSetting.High)
		{
            // 低端机不用走合并的方式，直接切换光照贴图即可
            if ((setting == PerformanceSetting.Low || setting == PerformanceSetting.Normal || Singleton<DayNightManager>.Instance.IsChangeMap))
            {
                // 切换到实际光照贴图
                SetToRealLightMap(m_lightMaps);
                Destroy(this);
                return;
            }

            Initialize(setting);
			var lightMapCount = m_lightMaps.Count >> 1;
			if (m_lightMaps != null && m_mats != null && m_lightMaps.Count >= 2)
			{
				// An odd count returns here without starting the coroutine, so the component stays
				// alive and no lightmaps change.
				if (m_lightMaps.Count % 2 != 0)
					return;
				for (int i = 0; i < lightMapCount; ++i)
				{
					if (m_mats.Length > i && m_lightMaps.Count > i + lightMapCount)
					{
						m_mats[i].SetTexture("_FromTex", m_lightMaps[i]);
						m_mats[i].SetTexture("_ToTex", m_lightMaps[i + lightMapCount]);
					}
				}
				// 将渲染贴图赋给光照贴图的texture
				m_textures = new Texture2D[lightMapCount];
				for (int i = 0; i < m_textures.Length; ++i)
				{
					if (i >= m_lightMaps.Count || i >= m_rt.Length)
						break;

                    // The wrapper shares m_rt[i]'s native texture pointer, so it shows whatever is
                    // blitted into that render texture, while its size comes from the source
                    // lightmap.
                    m_textures[i] = Texture2D.CreateExternalTexture(m_lightMaps[i].width, m_lightMaps[i].height,
                        TextureFormat.ARGB32, false, false, m_rt[i].GetNativeTexturePtr());
				}
			}

			// For High, the only enum value that passes the first check, this is 3 / 60 = 0.05
			// seconds.
			var duringTime = setting == PerformanceSetting.High ? MaxChangeTime / 60f : MaxChangeTime / 30f;
			// Because changeByFrame is false, the branch that blends all pairs together is the one
			// that runs.
			StartCoroutine(ChangeLightMaps(false, duringTime));
		}

		/// <summary>
		/// Drives _Factor from 0 up to at least 1 over interval seconds of Time.time, blitting each
		/// pair into its render texture.
		/// </summary>
		private IEnumerator ChangeLightMaps(bool changeByFrame, float interval = 0.1f)
		{
			try
			{
				if (changeByFrame)
				{
					var count = m_lightMaps.Count >> 1;
					for (int i = count - 1; i >= 0; --i)
					{
						if (i > m_mats.Length - 1 || i > m_textures.Length - 1)
							break;
						var time = 0f;
						var begin = Time.time;
						while (time < interval)
						{
							// The factor can pass 1 on the last pass: with interval 0.05 and
							// frames 0.03 apart, time reaches 0.06 and _Factor 1.2, after which
							// the loop ends.
							time = Time.time - begin;
							m_mats[i].SetFloat("_Factor", time / interval);
							m_mats[i].SetFloat("_ToonFactor", 0.2f);
							// 注意，迭代的时候，后面的图一定要为最新更新完毕的图
							Graphics.Blit(m_textures[i], m_rt[i], m_mats[i]);
							// 切换材质1的from贴图为结果图
							m_mats[i].SetTexture("_FromTex", m_rt[i]);
							yield return 0;
						}
					}
				}
				else
				{
					var count = m_lightMaps.Count >> 1;
					var time = 0f;
					var begin = Time.time;
					while (time < interval)
					{
						// Time is sampled once per pass over all pairs, and the yield inside the
						// inner loop spends one frame per pair, so with 3 pairs each pass lasts 3
						// frames.
						time = Time.time - begin;
						for (int i = 0; i < count; ++i)
						{
							// Unity's bool conversion also skips materials or textures that have
							// been destroyed.
							if (i >= m_mats.Length || !m_mats[i] || i >= m_textures.Length || !m_textures[i])
								continue;
							m_mats[i].SetFloat("_Factor", time / interval);
							m_mats[i].SetFloat("_ToonFactor", 0.05f);
							Graphics.Blit(m_textures[i], m_rt[i], m_mats[i]);
							yield return 0;
						}
					}
				}
			}
			finally
			{
				// 切换到实际光照贴图
				if (!Singleton<DayNightManager>.Instance.IsChangeMap)
					SetToRealLightMap(m_lightMaps);
				// Runs however the try block ends; the real maps are written unless a map change
				// is under way, since OnChangeMap handles that case itself.
				Destroy(this);
			}
		}

		/// <summary>
		/// 设置为真实的光照贴图 
		/// </summary>
		public static void SetToRealLightMap(List<Texture2D> lightMaps)
		{
			// A null list leaves the scene lightmaps untouched, while an empty list assigns an
			// empty array.
			if (lightMaps != null)
			{
				var count = lightMaps.Count >> 1;
				var lightMapData = new LightmapData[count];
				for (int i = 0; i < lightMapData.Length && lightMaps != null && i + count < lightMaps.Count; ++i)
				{
					lightMapData[i] = new LightmapData();
					// Only the second half is installed, as far maps: with 4 maps, slot 0 gets map
					// 2 and slot 1 gets map 3; with 5, map 4 is left out.
					lightMapData[i].lightmapFar = lightMaps[Math.Min(i + count, lightMaps.Count - 1)];
				}
				LightmapSettings.lightmaps = lightMapData;
			}
		}

		private void OnChangeMap(Database.Mapsetting map)
		{
			// Stops the blend first so it cannot overwrite the final maps set next.
			StopAllCoroutines();
			SetToRealLightMap(m_lightMaps);
			Destroy(this);
		}

		public void EndMerge()
		{
			StopAllCoroutines();
			Destroy(this);
		}

	}
}
