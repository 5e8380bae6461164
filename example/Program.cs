// The start: plays Unity's part. Starts the web stand-in, registers the scenes, loads Splash, then runs typed commands.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            Host.Command(line);
        Host.Quit();
    }
}
