/// <summary>
/// Standalone enums for band and speaker modes, curve tangents, image formats, log severities, mesh
/// shapes, pool names, send behavior and text filters, each numbered from 0.
/// CurveAutoTangentModes.Count equals the six modes before it.
/// </summary>
public enum BandMode
{
	Narrow = 0,
	Wide = 1,
}

public enum CurveAutoTangentModes
{
	None = 0,
	Smooth = 1,
	Flatten = 2,
	RightLinear = 3,
	LeftLinear = 4,
	BothLinear = 5,
	Count = 6,
}

public enum IMGFormat
{
	Tga = 0,
	Jpg = 1,
}

public enum LogSeverity
{
	Log = 0,
	LogDebug = 1,
	LogInfo = 2,
	LogWarning = 3,
	LogAssert = 4,
	LogError = 5,
	LogException = 6,
}

public enum MeshShapeType
{
	Fill = 0,
	Tube = 1,
	Line = 2,
	Lathe = 3,
}

public enum PoolName
{
	VFX = 0,
	Role = 1,
	Scene = 2,
	UI = 3,
	ATLAS = 4,
	FONTS = 5,
}

public enum SendBehavior
{
	Constant = 0,
	RecordThenSend = 1,
}

public enum SpeakerMode
{
	Local = 0,
	Remote = 1,
}

public enum TFilterType
{
	GameString = 0,
	RoleName = 1,
	Normal = 2,
	Chat = 3,
	CHATMAIL = 4,
	TFT_SHOW = 5,
	WORD_TYPE_PERSONALTYPE = 6,
}
