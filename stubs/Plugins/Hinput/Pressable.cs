// Stand-in of Hinput's Pressable (buttons, stick directions): never pressed.
namespace HinputClasses
{
    public class Pressable
    {
        public bool justPressed { get { return false; } }
        public bool justReleased { get { return false; } }

        public static implicit operator bool(Pressable pressable)
        {
            return false;
        }
    }
}
