using System;

// dotnet run --project player -- [Main|TestScene] [WIDTH HEIGHT] < commands.txt
var player = new Player(args.Length > 0 ? args[0] : "Main",
    args.Length > 2 ? int.Parse(args[1]) : 1080, args.Length > 2 ? int.Parse(args[2]) : 1920);
string line;
while ((line = Console.ReadLine()) != null)
{
    player.Run(line);
}
