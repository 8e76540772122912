// Stand-in for the light-probe helper that samples the baked probes' light falling on a renderer
// from above. The engine stand-in bakes no probes (LightmapSettings.lightProbes is empty), so the
// sampled light is black.
using UnityEngine;

public static class LightProbeUtil
{
    public static Vector3 SampleLightProbesUp(Vector3 position, Renderer renderer)
    {
        return Vector3.zero;
    }
}
