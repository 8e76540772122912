/*
 * Unity component holding a serialized list of shader references.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShadersList : MonoBehaviour
{
    public List<Shader> listShaders = new List<Shader>();
}
