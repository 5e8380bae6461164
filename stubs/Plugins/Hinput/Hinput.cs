// Stand-in of the Hinput gamepad manager: no device is attached, every gamepad is disconnected.
using System.Collections.Generic;
using HinputClasses;

public static class Hinput
{
    public static readonly List<Gamepad> gamepad = new List<Gamepad>
    {
        new Gamepad(), new Gamepad(), new Gamepad(), new Gamepad(),
        new Gamepad(), new Gamepad(), new Gamepad(), new Gamepad()
    };
}
