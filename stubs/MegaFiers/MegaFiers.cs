// Stand-in for MegaFiers (mesh deformers): the page-flip modifier stack the client builds. It
// holds the settings; no mesh is deformed.
using UnityEngine;

/// <summary>Axis-aligned bounds of a mesh being modified.</summary>
public struct MegaBox3
{
}

/// <summary>The stack of modifiers on an object.</summary>
public class MegaModifiers : MonoBehaviour
{
}

/// <summary>Applies the modifiers of its object.</summary>
public class MegaModifyObject : MegaModifiers
{
}

/// <summary>A page mesh of the given length.</summary>
public class MegaMeshPage : MonoBehaviour
{
    public float Length = 1f;

    /// <summary>Makes the page again after a change of size (there is no mesh to make here).</summary>
    public void Rebuild()
    {
    }
}

/// <summary>Bends the page; turn goes from 100 (flat) towards 0 (turned over).</summary>
public class MegaPageFlip : MonoBehaviour
{
    public float turn;
}
