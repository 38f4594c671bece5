// The start: runs the game as the Unity player would, one typed command a line (see README).
using System;

public static class Program
{
    public static void Main()
    {
        var player = new Player();
        player.Start();
        string line;
        while (!player.Quit && (line = Console.ReadLine()) != null)
        {
            var output = player.Command(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        player.Stop();
    }
}
