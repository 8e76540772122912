/// <summary>
/// Enums and one struct used by the Mega types: axes, colour channels, falloff, interpolation, job
/// kinds, material presets, paint and repeat modes, and normal handling. MegaModContext groups a
/// bounding box, an offset, the modifier set and a GameObject.
/// </summary>
public enum MegaAxis
{
	X = 0,
	Y = 1,
	Z = 2,
}

public enum MegaBlendAnimMode
{
	Replace = 0,
	Additive = 1,
}

public enum MegaChannel
{
	Red = 0,
	Green = 1,
	Blue = 2,
	Alpha = 3,
}

public enum MegaEffectAxis
{
	X = 0,
	Y = 1,
	XY = 2,
}

public enum MegaFallOff
{
	Gauss = 0,
	Linear = 1,
	Point = 2,
}

public enum MegaInterpMethod
{
	None = 0,
	Linear = 1,
	Bez = 2,
}

public enum MegaJobType
{
	Modifier = 0,
	FaceNormalCalc = 1,
	VertexNormalCalc = 2,
	FaceTangentCalc = 3,
	VertexTangentCalc = 4,
}

public enum MegaMeltMat
{
	Ice = 0,
	Glass = 1,
	Jelly = 2,
	Plastic = 3,
	Custom = 4,
}

public enum MegaModChannel
{
	None = 0,
	Verts = 1,
	UV = 2,
	UV1 = 4,
	UV2 = 8,
	Normals = 16,
	Tris = 32,
	Col = 64,
	Selection = 128,
	/// <summary>
	/// These are bit flags. All is 32767, the low 15 bits set, so it includes every flag above from
	/// Verts 1 to Selection 128; for example, Verts | UV is 3.
	/// </summary>
	All = 32767,
}

public struct MegaModContext
{
	public MegaBox3 bbox;
	public UnityEngine.Vector3 Offset;
	public MegaModifiers mod;
	public UnityEngine.GameObject go;
}

public enum MegaNormType
{
	Normals = 0,
	Vertices = 1,
	Average = 2,
}

public enum MegaNormalMethod
{
	Unity = 0,
	Mega = 1,
}

public enum MegaPaintMode
{
	Add = 0,
	Subtract = 1,
	Set = 2,
	Multiply = 3,
}

public enum MegaRepeatMode
{
	Loop = 0,
	Clamp = 1,
	PingPong = 2,
}

public enum MegaRubberType
{
	Custom = 0,
	SoftRubber = 1,
	HardRubber = 2,
	Jelly = 3,
	SoftLatex = 4,
}

public enum MegaWeightChannel
{
	Red = 0,
	Green = 1,
	Blue = 2,
	Alpha = 3,
	None = 4,
}
