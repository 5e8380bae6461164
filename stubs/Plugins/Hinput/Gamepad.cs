// Stand-in of Hinput's Gamepad: a disconnected pad whose buttons stay unpressed and sticks centred.
namespace HinputClasses
{
    public class Gamepad
    {
        public readonly Pressable A = new Pressable();
        public readonly Pressable B = new Pressable();
        public readonly Pressable Y = new Pressable();
        public readonly Pressable leftBumper = new Pressable();
        public readonly Pressable rightBumper = new Pressable();
        public readonly Pressable start = new Pressable();
        public readonly Pressable anyInput = new Pressable();
        public readonly Stick leftStick = new Stick();
        public readonly Stick rightStick = new Stick();
        public readonly Stick dPad = new Stick();

        /// <summary>
        /// Hinput vibrates the pad here; this stub's empty body does nothing.
        /// </summary>
        public void Vibrate(VibrationPreset preset)
        {
        }
    }
}
