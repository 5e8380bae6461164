/*
 * Names the choices for the sky system's settings: time model, date looping and direction,
 * scattering, clouds, shader scope, reflection probe, output types, overrides and event scanning.
 * Each enum numbers its members from 0 in declared order.
 */
using UnityEngine.Rendering;
using UnityEngine.Rendering.RenderGraphModule;

namespace UnityEngine.AzureSky
{
    #region Enums
    public enum AzureTimeSystem
    {
        [Tooltip("This option sets a simple rotation for the sun and moon transforms. Best for performance.")]
        Simple,
        [Tooltip("This option sets a realistic astronomical coordinate for the sun and moon transforms.")]
        Realistic
    }

    public enum AzureDateLoop
    {
        Off,
        ByDay,
        ByMonth,
        ByYear
    }

    public enum AzureTimeDirection
    {
        Forward,
        Backward
    }

    public enum AzureScatteringMode
    {
        Automatic,
        Custom
    }

    public enum AzureCloudMode
    {
        Off,
        Static,
        Dynamic
    }

    public enum AzureShaderUpdateMode
    {
        Local,
        Global
    }

    /// <summary>
    /// On comes first, so a field of this type left at its default 0 reads On, whereas the
    /// date-loop and cloud enums default to Off.
    /// </summary>
    public enum AzureReflectionProbeState
    {
        On,
        Off
    }

    public enum AzureOutputColorType
    {
        ColorField,
        Gradient
    }

    public enum AzureOutputFloatType
    {
        Slider,
        Curve
    }

    public enum AzureOutputType
    {
        Float,
        Color
    }

    public enum AzureOverrideType
    {
        Field,
        Property,
        ShaderProperty
    }

    public enum AzureEventScanMode
    {
        ByMinute,
        ByHour
    }
    #endregion
}
