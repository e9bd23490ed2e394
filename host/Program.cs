// The console start: `dotnet run --project host [--save DIR]`. Reads one command a line from
// standard input, so a session can be typed or piped, and prints what each command shows.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string save = "save";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--save")
                save = args[i + 1];
        }
        GameHost.Boot(save);
        Console.WriteLine("Car parking is running. Commands: look, click PATH, swipe CAR up|down|left|right, tap NAME, drag DX, wait SECONDS, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string output = GameHost.Command(line);
            if (output == null)
                break;
            Console.WriteLine(output.TrimEnd());
        }
        return 0;
    }
}
