/*
 * Sequencer event that, in play mode only, spawns a named effect once when it fires, either on a
 * slot of m_target or, when no target is set, at the world point m_position. ProcessEvent does
 * nothing, so the effect runs on its own after spawning.
 */
using UnityEngine;
using JaltaVan;
using Common;
using PelroTo;
using PelnoTra;
using PelnoTra.Cutscene;

namespace JaltaVanEx
{
	[ExecuteInEditMode]
	[USequencerFriendlyName("VFX")]
	[USequencerEvent("VFX/PlaySlotVFX")]
	public class USPlaySlotVFX : USEventBase
	{
        public const string FileExt = ".prefab";
        public string m_path = string.Empty;
        public VFXffect m_prefab;
		public Transform m_target = null;
		public float m_speed = 1.0f;
		public float m_scale = 1.0f;
		public SlotTool.Slot m_slot = SlotTool.Slot.Origin;
        public UnityEngine.Vector3 m_position = Vector3.zero;

		public USPlaySlotVFX()
		{
		}
		
		public override void FireEvent()
		{
			if (!string.IsNullOrEmpty(m_path) && Application.isPlaying)
			{
                var realPath = m_path;
                if (realPath.EndsWith(FileExt))
                {
                    // Strips the extension, so "Fx/hit.prefab" becomes "Fx/hit".
                    realPath = m_path.Substring(0, m_path.Length - FileExt.Length);
                }
                if (m_target != null)
				{
					var slot = SlotTool.GetSlotTransform(m_target, m_slot);
					// A slot that cannot be resolved falls back to the target's own transform.
					if (slot == null)
						slot = m_target;
					var player = m_target.GetComponent<VFXPlayer>();
					if (player != null)
					{
                        player.Play(realPath, true, slot, null,
                            LayerUtils.CutsceneActor, m_speed, m_scale, null, true, true);
					}
					else
					{
                        // Without a VFXPlayer, the effect is placed at the slot's world position
                        // at fire time, and m_scale is not applied.
                        VFXManager.Instance.PlayAt(realPath, slot.position,
                            layer: LayerUtils.CutsceneActor, speedScale: m_speed);
					}
				}
				else
				{
					VFXManager.Instance.PlayAt(realPath, m_position,
						layer: LayerUtils.CutsceneActor, speedScale: m_speed);
				}
			}
		}
		
		public override void ProcessEvent(float runningTime)
		{
        }
    }
}
