using System;
using System.IO;

// Starts the game: dotnet run --project host [-- --data DIR] [--prefs FILE]
string data = "data", prefs = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--data") data = args[i + 1];
    else if (args[i] == "--prefs") prefs = Path.GetFullPath(args[i + 1]);
    else { Console.Error.WriteLine("usage: host [--data DIR] [--prefs FILE]"); return 2; }
}
new Host(data, prefs, Console.Out).Run(Console.In);
return 0;
