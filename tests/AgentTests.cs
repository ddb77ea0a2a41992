using UnityEngine;
using Xunit;

public class AgentTests
{
    [Fact]
    public void GdpTurnsGtpAfterItsRandomDelayWhileItWalks()
    {
        using var trial = new Trial(true, "gtpTransMin=5", "gtpTransMax=9");
        trial.Steps(1);
        State_Manager_GTP gtp = Trial.All<State_Manager_GTP>("GTP")[0];
        var structure = gtp.GetComponent<Action_Manager_GTP>().gtp_Structure_Obj.GetComponent<Renderer>();
        // With gtpTransMin 5 and gtpTransMax 9 the delay is 5 to 8 steps, because the maximum is
        // excluded.
        int delay = gtp.gtp2gdpFrameLimit;
        Assert.InRange(delay, 5, 8);
        // One step short of the delay (counting the first step) the GTP is still GDP. The next
        // step turns it, and by then it has left its spawn point (20,20,20).
        trial.Steps(delay - 1);
        Assert.True(gtp.GDP_State);
        Assert.Equal("GDP_Material", structure.material.name);

        trial.Steps(1);
        Assert.True(gtp.GTP_State && !gtp.GDP_State);
        Assert.Equal("GTP_Material", structure.material.name);
        Assert.NotEqual(new Vector3(20, 20, 20), gtp.transform.position);
    }

    // The scene's monomers: the beta (1) above an alpha (0), an alpha (2) above another (3). The upper one of
    // each pair bonds at its site 1 to the lower one's site 2, drawn there in a straight line in test mode;
    // a lower alpha bonds back at its site 2, as only alpha sites are sensed.
    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(1, 0, false)]
    [InlineData(2, 3, true)]
    [InlineData(2, 3, false)]
    public void MonomerWalksUnlessInTestModeAndBondsToTheClosestAlphaSite(int monomer, int partner, bool testMode)
    {
        using var trial = new Trial(testMode);
        GameObject obj = trial.scene.monomers[monomer];
        // Alpha and beta monomers carry different state components, so the flags are reached
        // through dynamic.
        dynamic state = obj.GetComponent<MonoBehaviour>();
        trial.Steps(1);
        Vector3 start = obj.transform.position;
        trial.StepUntil(() => state.bonding1f, 100);
        Vector3 moved = obj.transform.position - start;

        // In test mode only y changes, and x and z stay exactly where they were.
        Assert.Equal(testMode, moved.x == 0 && moved.z == 0);
        GameObject site = state.bondsDetectedAt1List[0];
        Assert.Same(trial.scene.monomers[partner].GetComponent<States_Manager_Alpha>().bond2_Obj, site);
        Assert.NotNull(site.GetComponent<FixedJoint>());
        var lower = trial.scene.monomers[partner].GetComponent<States_Manager_Alpha>();
        Assert.Equal(obj.name == "Alpha", lower.bonding2f && lower.bondsDetectedAt2List[0] == state.bond1_Obj);
    }

    // A site that already holds a joint from an earlier bond keeps that joint as it was when a new bond forms there.
    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 3)]
    public void NewBondLeavesTheEarlierJointOfItsSiteAsItWas(int monomer, int partner)
    {
        using var trial = new Trial(true);
        dynamic state = trial.scene.monomers[monomer].GetComponent<MonoBehaviour>();
        var earlier = trial.scene.monomers[partner].GetComponent<States_Manager_Alpha>().bond2_Obj.AddComponent<FixedJoint>();
        // 3 - monomer picks the upper monomer of the other pair: 1 gives 2, and 2 gives 1.
        Rigidbody other = trial.scene.monomers[3 - monomer].GetComponent<Rigidbody>();
        earlier.connectedBody = other;
        trial.StepUntil(() => state.bonding1f, 100);

        Assert.Same(other, earlier.connectedBody);
        Assert.True(earlier.enablePreprocessing);
    }

    [Fact]
    public void ArrowKeysOrbitTheCameraAroundTheFrameAndSpacePutsItBack()
    {
        using var trial = new Trial(true);
        trial.Steps(1);
        Camera camera = trial.scene.camera;
        Vector3 frame = trial.scene.frame.transform.position;
        Vector3 start = camera.transform.position;
        Input.Press("left");
        trial.Steps(1);
        Input.Press("up");
        trial.Steps(1);
        Assert.NotEqual(start.x, camera.transform.position.x);
        Assert.NotEqual(start.y, camera.transform.position.y);
        // Orbiting keeps the distance to the frame, compared to one decimal place.
        Assert.Equal(Vector3.Distance(start, frame), Vector3.Distance(camera.transform.position, frame), 1);

        camera.fieldOfView = 30;
        Input.Press("space");
        trial.Steps(1);
        Assert.Equal(start, camera.transform.position);
        Assert.Equal(60, camera.fieldOfView);
    }
}
