/*
 * Drives screen effects and object outlines for one scene. Initialize stores the scene, whose
 * camera every effect call looks up, and turns the blood and gray effects off; Uninitialize drops
 * the scene again. Outline colors come from a three-entry table indexed by the ObjectOutlineColor
 * value.
 */
using UnityEngine;

namespace PelroTo
{
public class SceneGfxController
{
    private BaseScene m_scene;

    public SceneGfxController()
    {
        
    }

    public Camera camera
    {
        // Reads through m_scene, so it must only be used between Initialize and Uninitialize.
        get
        {
            return m_scene.camera;
        }
    }
    
    public void Initialize(BaseScene scene)
    {
        m_scene = scene;
        EnableBloodEffect(false);
        EnableGrayScreen(false);
    }

    public void Uninitialize()
    {
        m_scene = null;
    }

    public void EnableBloodEffect(bool enable)
    {
        if (camera != null)
        {
			DyingEffect effect = Common.UnityUtils.RequireComponent<DyingEffect>(camera.gameObject);
			if (effect != null) {
				effect.enabled = false;
			}
        }
    }

    public void EnableGrayScreen(bool enable = true)
    {
        if (camera != null)
        {
            GrayScale gray = Common.UnityUtils.RequireComponent<GrayScale>(camera.gameObject);
            if (gray != null)
            {
                gray.enabled = enable;
                gray.SetEnable(enable);
            }
        }
    }

    public enum ObjectOutlineColor
    {
        Warring = 0, // 敌对
        Allied = 1, // 联盟
        Neutral = 2, // 中立
        Max = 3,
    }

    private static readonly Color[] ObjectOutlineColorValue = {Color.red, Color.green, Color.yellow};

    public bool OutlineObject(GameObject go, bool enable = true, ObjectOutlineColor color = ObjectOutlineColor.Warring)
    {
        if (go == null)
        {
            return false;
        }

        int index = (int)color;

        // Max and anything above it have no entry in the color table; for example, Neutral (2)
        // maps to yellow, while Max (3) returns false with no change.
        if (index >= (int)ObjectOutlineColor.Max)
        {
            return false;
        }

        OutlineObject outline = null;
        outline = go.GetComponent<OutlineObject>();
        if (outline == null)
        {
            // A component is only added to switch the outline on; disabling an object that has
            // none leaves it untouched and still returns true.
            if (enable)
            {
                outline = go.AddComponent<OutlineObject>();
            }
        }

        if (outline != null)
        {
            outline.EnableOutline = enable;
            if (enable)
            {
                outline.OutlineColor = ObjectOutlineColorValue[index];
            }
        }
        return true;
    }
}
}
