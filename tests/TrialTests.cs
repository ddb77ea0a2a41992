/*
 * Exercises the simulation end to end through the Trial fixture. Each test builds a scene,
 * optionally with key=value settings, drives fixed steps and sends controller messages such as
 * Pause, UnPause and Quit. It then checks GameManager fields, the stats counters, the panel text
 * or the CSV file. The pause tests wait on the state flags before stepping, so a message has taken
 * effect before iterations are counted.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;

public class TrialTests
{
    [Fact]
    public void StartHandshakesAndReadsTheSeventeenLinesInOrder()
    {
        // Each integer setting gets a distinct value from 11 to 20, so a value landing in the
        // wrong field fails the equality check below.
        using var trial = new Trial(true, "mtLength=11", "dimerCount=12", "dimerAffinityLevel=13", "deHydMin=14", "deHydMax=15",
            "brownForceMax=1.5", "gtpCount=16", "gtpTransMin=17", "gtpTransMax=18", "b2_Prob=0.2", "b4_Prob=0.4", "b3_Prob=0.3",
            "b1_Prob=0.1", "iterDura=19", "maxBreakIter=20", "saveFileName=handshake");
        GameManager game = trial.game;

        Assert.Equal(new[] { "SimReady", "ConfigComplete", "PauseThreadReady" }, trial.received);
        Assert.Equal(new[] { 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 }, new[] { game.mtLength, game.dimerCount, game.dimerAffinityLevel,
            game.deHydMin, game.deHydMax, game.gtpCount, game.gtpTransMin, game.gtpTransMax, game.iterDura, game.maxBreakIter });
        Assert.Equal(new[] { 1.5f, 0.2f, 0.4f, 0.3f, 0.1f }, new[] { game.brownForceMax, game.b2_Prob, game.b4_Prob, game.b3_Prob, game.b1_Prob });
        Assert.Equal(trial.csv, game.saveFileNamePath + ".csv");
        Assert.True(File.Exists(trial.csv));
    }

    [Fact]
    public void PauseStopsTheFixedStepsUnPauseResumesThemAndQuitEndsThePlayer()
    {
        using var trial = new Trial(true);
        GameManager game = trial.game;
        Stats_Manager_Global stats = trial.scene.stats;
        trial.Steps(3);

        trial.Send("Pause");
        // Waiting on the flag lets the pause thread apply the message before any step; the one
        // extra step lets the pause take hold before the count is sampled.
        Trial.Wait(() => game.timesStateSetF);
        trial.Steps(1);
        int paused = stats.currentIter;
        trial.Steps(5);
        Assert.Equal(paused, stats.currentIter);

        trial.Send("UnPause");
        Trial.Wait(() => game.timesStateSetF);
        // Six steps are expected to add only five iterations, allowing one step for the resume to
        // take hold, as with the extra step after Pause.
        trial.Steps(6);
        Assert.Equal(paused + 5, stats.currentIter);
        Assert.False(Player.Quitting);

        trial.Send("Quit");
        Trial.Wait(() => game.appQuitF);
        // The quit flag alone is not enough; Player.Quitting is only expected after one more step.
        trial.Steps(1);
        Assert.True(Player.Quitting);
    }

    [Fact]
    public void ControllerThatClosesThePipeWithoutQuitEndsThePauseThread()
    {
        // Not declared with using, because the test closes the pipe itself. Reflection then reads
        // the private thread so its exit can be checked within ten seconds.
        var trial = new Trial(true);
        var thread = (Thread)typeof(GameManager).GetField("pauseHandleThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trial.game);
        trial.Close();
        Assert.True(thread.Join(10000));
    }

    [Fact]
    public void TrialPlacesItsAgentsAtRandomAndEndsAfterIterDuraSteps()
    {
        using var trial = new Trial(false, "dimerCount=3", "gtpCount=4", "iterDura=30");
        trial.Steps(1);

        Vector3[] dimers = GameObject.FindGameObjectsWithTag("Dimer").Select(d => d.transform.position).ToArray();
        Assert.Equal(3, dimers.Length);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("GTP").Length);
        // Every dimer must lie in the spawn box: x and z in [-500, 500), y in [50, 1400).
        Assert.All(dimers, p => Assert.True(p.x >= -500 && p.x < 500 && p.y >= 50 && p.y < 1400 && p.z >= -500 && p.z < 500));

        // Running the player on with no callback should stop exactly at iterDura, here 30.
        Player.Run(Time.fixedDeltaTime, () => { });
        Assert.Equal(30, trial.scene.stats.currentIter);
    }

    [Fact]
    public void PanelShowsTheConfigurationAndTheCsvGetsARowEveryHundredIterations()
    {
        using var trial = new Trial(true, "saveFileName=rows");
        trial.Steps(200);

        string Text(string label) => trial.scene.panel.Single(p => p.label == label).text.GetComponent<TextMeshProUGUI>().text;
        // These are the panel values with only the save name set, after 200 steps; for example,
        // Iterations reads 200.
        Assert.Equal(new[] { "10", "(50,51)", "(0,1)", "100000", "200", "1", "1", "0", "1" },
            new[] { "Max MT length", "Dehydrolysis delay", "GDP to GTP delay", "Max iterations", "Iterations", "Bonded dimers",
                "Dehydrolysed dimers", "GTP", "Longest protofilament" }.Select(Text));
        // The header is matched by its prefix only; 200 iterations give exactly two data rows, at
        // 100 and 200.
        Assert.Equal(new[] { "Iteration", "100,1,0,0,0,0,0,0,1,0,0,1", "200,1,0,0,0,0,0,0,1,0,0,1" },
            File.ReadAllLines(trial.csv).Select(l => l.StartsWith("Iteration,") ? "Iteration" : l));
    }

    // The panel counts each state of dimer and GTP; the microtubule is as long as its shortest protofilament.
    [Fact]
    public void PanelCountsDimersByStateAndTheMicrotubuleByItsShortestProtofilament()
    {
        using var trial = new Trial(false, "dimerCount=15", "gtpCount=2", "gtpTransMin=1000", "gtpTransMax=1001");
        trial.Steps(1);
        States_Manager_Dimer[] dimers = Trial.All<States_Manager_Dimer>("Dimer");
        // Thirteen dimers are bonded to the thirteen gamma objects, one for each level from P1 to
        // P13.
        for (int i = 0; i < 13; i++)
        {
            dimers[i].gammaBond_Obj = trial.scene.gammas[i];
            dimers[i].gamma_Level = "P" + (i + 1);
            dimers[i].bond1Gamma_Status = true;
            dimers[i].GetComponent<Actions_Manager_Dimer>().BondWithGamma();
        }
        // Dimer 13 stacks on dimer 0 at P1. That protofilament becomes two long while the others
        // stay at one, so the shortest, and thus the microtubule, is still 1.
        dimers[13].bond1Dimer_Obj = dimers[0].gameObject;
        dimers[13].gamma_Level = "P1";
        dimers[13].detectedVertical_Level = 1;
        dimers[13].GetComponent<Actions_Manager_Dimer>().BondWithL2Dimer();
        trial.Steps(2);

        Stats_Manager_Global stats = trial.scene.stats;
        // Dimer 14 stays unbonded, giving one inactive and fourteen bonded dimers; the two
        // nucleotides are expected as GDP with none as GTP.
        Assert.Equal(new[] { 1, 0, 14, 13, 0, 2, 2, 1 }, new[] { stats.inactiveDimers_Count, stats.activeDimers_Count,
            stats.bondedDimers_Count, stats.deHydrolyze_Count, stats.GTPs_Count, stats.GDPs_Count,
            stats.longestProtofilament_Count, stats.lengthOfMicrotubule_Count });
    }
}
