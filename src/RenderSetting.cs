using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Holds a scene's ambient, fog, flare, halo, reflection and skybox settings as public serialized
/// fields, so they can be filled in the Inspector. The fields use the same types as Unity's
/// RenderSettings members. The class itself has no logic.
/// </summary>
public class RenderSetting : MonoBehaviour
{
    //  Public properties  
    public Color AmbientEquatorColor;
    public Color AmbientGroundColor;
    public float AmbientIntensity;
    public Color AmbientLight;
    public AmbientMode AmbientMode;
    public SphericalHarmonicsL2 AmbientProbe;
    public Color AmbientSkyColor;
    public Cubemap CustomReflection;
    public DefaultReflectionMode DefaultReflectionMode;
    public int DefaultReflectionResolution;
    public float FlareFadeSpeed;
    public float FlareStrength;
    public bool Fog;
    public Color FogColor;
    public float FogDensity;
    public float FogEndDistance;
    public FogMode FogMode;
    public float FogStartDistance;
    public float HaloStrength;
    public int ReflectionBounces;
    public float ReflectionIntensity;
    public Material Skybox;
}
