// Stand-in of Hinput's Stick (also the D-pad): stays centred.
namespace HinputClasses
{
    public class Stick
    {
        public readonly Pressable left = new Pressable();
        public readonly Pressable right = new Pressable();
        public readonly Pressable up = new Pressable();
        public readonly Pressable down = new Pressable();

        public float horizontal { get { return 0f; } }
        public float vertical { get { return 0f; } }
    }
}
