/*
 * Names ten vibration presets: one button press, then three-step families of impact, explosion and
 * ambient effects.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace HinputClasses
{
	public enum VibrationPreset
    {
        ButtonPress,
        ImpactLight,
        Impact,
        ImpactHeavy,
        ExplosionShort,
        Explosion,
        ExplosionLong,
        AmbientSubtle,
        Ambient,
        AmbientStrong
    }
}
