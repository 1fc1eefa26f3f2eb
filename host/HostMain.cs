// The start: plays the Unity player's part. Registers the project settings, prefabs and scene builders,
// loads "loadingFirst" then "menu", and runs the commands read from standard input or a file.
using System;
using System.IO;

public static class HostMain
{
    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Scenes.Register();
        Commands commands = new Commands();
        commands.Boot(Console.Out);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!commands.Run(line, Console.Out))
            {
                break;
            }
        }
        return 0;
    }
}
