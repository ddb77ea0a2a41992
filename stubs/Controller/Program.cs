// Stand-in for the trial controller: it owns the pipe GameManagerPipe<trial>, sends the player the
// trial's configuration (the config file's 17 lines, in the order GameManager.Awake reads them),
// then passes on each line typed on its input (Pause, UnPause, Quit).
// Usage: dotnet run --project stubs/Controller -- <trial> <config file>
using System;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;

string[] config = File.ReadAllLines(args[1]).Take(17).ToArray();
using var pipe = new NamedPipeServerStream("GameManagerPipe" + args[0], PipeDirection.InOut);
Console.WriteLine("Waiting for the player on GameManagerPipe" + args[0]);
pipe.WaitForConnection();
var reader = new StreamReader(pipe);
var writer = new StreamWriter(pipe) { AutoFlush = true };

string ready = reader.ReadLine();
Console.WriteLine(ready);
if (ready != "SimReady")
{
    Console.WriteLine("Expected SimReady");
    return 1;
}
foreach (string line in config)
{
    writer.WriteLine(line);
}
Console.WriteLine(reader.ReadLine());
Console.WriteLine(reader.ReadLine());

// The player writes nothing more: its end of the pipe closing means it has gone.
var gone = Task.Run(() => reader.ReadLine()).ContinueWith(_ => Console.WriteLine("The player has gone"));
Task<string> typed = Task.Run(Console.ReadLine);
while (Task.WaitAny(gone, typed) == 1)
{
    if (typed.Result == null)
    {
        gone.Wait();
        break;
    }
    writer.WriteLine(typed.Result);
    if (typed.Result == "Quit")
    {
        break;
    }
    typed = Task.Run(Console.ReadLine);
}
return 0;
