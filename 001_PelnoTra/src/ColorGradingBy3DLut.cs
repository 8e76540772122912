using System;
using UnityEngine;

/// <summary>
/// change color palette. access pngs once.
/// png: use photoshop to make 3D LUT into a 2D strip format.
/// </summary>
[ExecuteInEditMode]
public class ColorGradingBy3DLut : MonoBehaviour
{
	private static Shader m_shader;
	private static Material m_material = null;
	private Texture3D m_lookupTable;
	private Texture2D m_texture2d;
	
	#region constructor
	static ColorGradingBy3DLut()
	{ 
	}
	#endregion
	#region impell interface
	/// <summary>
	/// @override built-in method[when component will be detroyed] 
	/// </summary>
	void OnDestroy() { TextureLoader.UnloadTexture(ref m_texture2d); }
	/// <summary>
	/// @override built-in method [render effect pipelin info]
	/// </summary>
	void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		// Unity Version_4.2, GlColor3DShader Incompatible {Mobile-systems} 
		if (SystemInfo.supports3DTextures == false){
			Graphics.Blit(source, destination); // 直接跳过
			return;
		}
		//1. check resource
		CheckResources();
		//2. default look uptable
		if (m_lookupTable == null) { SetIdentityLookupTable(); }
		int dim = m_lookupTable.width;
		m_lookupTable.wrapMode = TextureWrapMode.Clamp;
		//3. default set value [ old style "Fixed Function is Bad]
		m_material.SetFloat("_Scale", (dim - 1) / (1.0f * dim));
		m_material.SetFloat("_Offset", 1.0f / (2.0f * dim));
		m_material.SetTexture("_ClutTex", m_lookupTable);
		// Pass 1 handles linear colour space, pass 0 gamma.
		int pass = (QualitySettings.activeColorSpace != ColorSpace.Linear) ? 0 : 1;
		Graphics.Blit(source, destination, m_material, pass); // use pass='1' if corlor space linear
	}
	#endregion 
	#region inner interface
	/// <summary>
	/// check shader & material.[if not exist create them]
	/// </summary>
	void CheckResources()
	{
		if (m_shader == null) m_shader = Shader.Find("Ares/ColorGrading/ColorGradingBy3DLut");
		if (m_material == null) { m_material = new Material(m_shader);}
	}
	/// <summary>
	/// build an identity lookup table
	/// </summary>
	void SetIdentityLookupTable()
	{
		// A 16x16x16 table whose texel (i,j,k) holds colour (i,j,k)/15, leaving the image
		// unchanged.
		int dim = 16;
		Color[] newCols = new Color[dim * dim * dim];
		float oneOverDim = 1.0f / (1.0f * dim - 1.0f);
		
		for (int i = 0; i < dim; i++) {
			for (int j = 0; j < dim; j++) {
				for (int k = 0; k < dim; k++) {
					newCols[i + (j * dim) + (k * dim * dim)] = new Color((i * 1.0f) * oneOverDim, (j * 1.0f) * oneOverDim, (k * 1.0f) * oneOverDim, 1.0f);
				}
			}
		}
		
		if (m_lookupTable)
			Destroy(m_lookupTable);
		
		m_lookupTable = new Texture3D(dim, dim, dim, TextureFormat.ARGB32, false);
		m_lookupTable.SetPixels(newCols);
		m_lookupTable.Apply();
	}
	#endregion inner interface
	#region out interface
	/// <summary>
	/// convert 2D identity to free-formate 3D texture
	/// </summary>
	public void Convert(Texture2D temp2DTexture)
	{
		if(temp2DTexture == null) return;
		//1.1 add texture [& to decided size type & .math square root one size dimension]
		int dim = temp2DTexture.height;
		// The strip must be height wide slices of height by height: e.g. 16 pixels high needs
		// width 256 so the square root matches.
		int sqrt = Mathf.FloorToInt(Mathf.Sqrt(temp2DTexture.width));
		if (sqrt != temp2DTexture.height) {
			Common.ULogFile.sharedInstance.LogWarning("The given 2D texture " + temp2DTexture.name + " cannot be used as a 3D look up table.");
			return;
		}
		
		//1.2 convert pixels from texture 2D
		Color[] col = temp2DTexture.GetPixels();
		Color[] newCol = new Color[col.Length];
		for (int i = 0; i < dim; i++) {
			for (int j = 0; j < dim; j++) {
				for (int k = 0; k < dim; k++) {
					// The strip's rows are flipped while reordering, since texture rows start at
					// the bottom.
					int j_ = dim - j - 1;
					newCol[i + (j * dim) + (k * dim * dim)] = col[k*dim+i+j_*dim*dim];
				}
			}
		}
		if (m_lookupTable) { DestroyImmediate(m_lookupTable); }

		m_lookupTable = new Texture3D(dim, dim, dim, TextureFormat.ARGB32, false);
		m_lookupTable.SetPixels(newCol);
		m_lookupTable.Apply();
	}
	/// <summary>
	/// 载入颜色表
	/// </summary>
	public void LoadLookUpTable(string location)
	{
		m_texture2d = TextureLoader.SyncloadTexture(location);
		Convert(m_texture2d);
	}
	#endregion
}
