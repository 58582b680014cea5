// The start program: MergeShipStart [--save DIR] [COMMAND_FILE]; reads typed commands from the file or standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = "save";
        TextReader input = Console.In;
        // --save takes the next argument as the save folder. Any other argument is a command file
        // that replaces standard input, and the last one given wins.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--save") save = args[++i];
            else input = new StreamReader(args[i]);
        }
        Host.Boot(save);
        // Frames run for 0.1 seconds before the first command is read.
        Engine.Run(0.1f);
        string line;
        while ((line = input.ReadLine()) != null)
        {
            // Only ArgumentException is printed and skipped; any other exception ends the program.
            try
            {
                if (!Host.Command(line, Console.Out)) return 0;
            }
            catch (ArgumentException e)
            {
                Console.WriteLine(e.Message);
            }
        }
        // At the end of input Engine.Quit is called, just as the quit command does.
        Engine.Quit();
        return 0;
    }
}
