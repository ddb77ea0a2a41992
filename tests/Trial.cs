/*
 * Gives each test a fresh player scene connected to the test's own pipe server, which takes the
 * controller's place. The server answers the player's first line with the 17 settings in the order
 * of Names and records the player's three lines in received. The constructor runs the server on a
 * task while Scene.Build connects from the test thread, and fails if the exchange takes over ten
 * seconds. Tests run one at a time because the pipe name and the player's scene are shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A trial of the example's scene, with the test's own pipe server in the controller's place.
sealed class Trial : IDisposable
{
    static readonly string Folder = Directory.CreateTempSubdirectory("trials").FullName;
    static readonly string[] Names =
    {
        "mtLength", "dimerCount", "dimerAffinityLevel", "deHydMin", "deHydMax", "brownForceMax", "gtpCount", "gtpTransMin",
        "gtpTransMax", "b2_Prob", "b4_Prob", "b3_Prob", "b1_Prob", "iterDura", "maxBreakIter", "saveFilePath", "saveFileName",
    };

    public readonly List<string> received = new List<string>();
    public readonly Scene scene;
    public readonly string csv;
    readonly NamedPipeServerStream pipe;
    StreamWriter writer;

    // settings are "name=value" over defaults in which dimers stand still and a GDP turns GTP at once.
    public Trial(bool testMode, params string[] settings)
    {
        // Values match Names by index; settings a test leaves out keep these, such as mtLength 10
        // and brownForceMax 0.
        string[] values = { "10", "0", "1", "50", "51", "0", "0", "0", "1", "0", "0", "0", "0", "100000", "5", Folder, "trial" };
        var config = Names.Zip(values).ToDictionary(p => p.First, p => p.Second);
        foreach (string[] setting in settings.Select(s => s.Split('=')))
        {
            // A name that is not in Names is added to the dictionary but never sent, since only
            // Names are written.
            config[setting[0]] = setting[1];
        }
        csv = Path.Combine(Folder, config["saveFileName"]) + ".csv";
        // The scene and the GameManager instance are cleared so that Scene.Build makes new ones.
        Player.NewScene();
        GameManager.instance = null;
        // The pipe name takes the process's first command-line argument as the trial id.
        pipe = new NamedPipeServerStream("GameManagerPipe" + Environment.GetCommandLineArgs()[1], PipeDirection.InOut);
        Task controller = Task.Run(() =>
        {
            pipe.WaitForConnection();
            var reader = new StreamReader(pipe);
            writer = new StreamWriter(pipe) { AutoFlush = true };
            received.Add(reader.ReadLine());
            foreach (string name in Names)
            {
                writer.WriteLine(config[name]);
            }
            received.Add(reader.ReadLine());
            received.Add(reader.ReadLine());
        });
        scene = Scene.Build(testMode);
        Assert.True(controller.Wait(10000));
    }

    public GameManager game => scene.gameManager.GetComponent<GameManager>();

    public void Send(string command) => writer.WriteLine(command);

    public void Steps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Player.Frame(Time.fixedDeltaTime);
        }
    }

    // Runs steps until the condition holds, at most limit of them.
    public void StepUntil(Func<bool> condition, int limit = 300)
    {
        // The condition is checked before each step, so no step is taken if it already holds;
        // after limit steps the test fails instead of looping on.
        for (int i = 0; i < limit && !condition(); i++)
        {
            Steps(1);
        }
        Assert.True(condition());
    }

    public static T[] All<T>(string tag) => GameObject.FindGameObjectsWithTag(tag).Select(o => o.GetComponent<T>()).ToArray();

    public static void Wait(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 10000));

    // Closes the pipe as a controller that goes without sending Quit.
    public void Close() => pipe.Dispose();

    public void Dispose()
    {
        try
        {
            // An IOException is ignored so that a trial whose pipe was already closed with Close,
            // or whose player has gone, still disposes.
            Send("Quit");
        }
        catch (IOException)
        {
        }
        pipe.Dispose();
    }
}
