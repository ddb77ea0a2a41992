/*
 * Tests of the dimer scripts, each on a fresh Trial. Most tests step the player a set number of
 * fixed frames and then check a dimer's state flags, bond partners, joints and materials. Others
 * set those fields by hand and call Actions_Manager_Dimer methods directly, so the counting and
 * drawing can be checked without the player loop. The Stack helper builds the two-dimer column
 * that the stacking and breaking tests share. Each number asserted depends on the name=value
 * settings given to that test's Trial, laid over Trial's defaults.
 */
using UnityEngine;
using Xunit;

public class DimerTests
{
    /// <summary>
    /// The dimer under test is whichever Dimer-tagged object FindGameObjectsWithTag returns first;
    /// tests that need several take the whole array instead.
    /// </summary>
    static States_Manager_Dimer FirstDimer() => Trial.All<States_Manager_Dimer>("Dimer")[0];

    /// <summary>
    /// Yields null when the renderer has no material, which is what the inactive case of the first
    /// theory expects for the alpha part.
    /// </summary>
    static string Material(GameObject part) => part.GetComponent<Renderer>().material?.name;

    // In test mode the dimer's body sensor holds the GTP from the first step: a GTP already turned senses, a GDP does not.
    [Theory]
    [InlineData("1", true)]
    [InlineData("1001", false)]
    public void LevelZeroDimerThatSensesAGtpStateGtpTurnsActive(string gtpTransMax, bool turnsActive)
    {
        // The GTP's turn delay lies between gtpTransMin and one less than gtpTransMax, as the
        // agent test checks. With 0 and 1 it turns on the first step; with 1000 and 1001 it stays
        // GDP throughout.
        using var trial = new Trial(true, "gtpTransMin=" + (turnsActive ? "0" : "1000"), "gtpTransMax=" + gtpTransMax);
        trial.Steps(2);
        States_Manager_Dimer dimer = FirstDimer();

        Assert.Equal(turnsActive, dimer.level1Dimer_State);
        Assert.Equal(turnsActive, dimer.bond1_Obj.activeSelf && dimer.bond2_Obj.activeSelf);
        // A sensed GTP is expected to leave the scene, so no GTP-tagged object remains; an
        // unsensed GDP is still the one counted.
        Assert.Equal(turnsActive ? 0 : 1, GameObject.FindGameObjectsWithTag("GTP").Length);
        Assert.Equal(turnsActive ? "alpha_Level1_Material" : null, Material(dimer.GetComponent<Actions_Manager_Dimer>().alpha_Obj));
    }

    [Fact]
    public void ActiveDimerBondsToAFreeGammaAndStaysThere()
    {
        // Trial's default brownForceMax of 0 leaves dimers standing; 200 lets this one move far
        // enough to reach a gamma.
        using var trial = new Trial(true, "brownForceMax=200");
        trial.Steps(1);
        States_Manager_Dimer dimer = FirstDimer();
        // StepUntil fails the test if the dimer has not bonded within ten steps.
        trial.StepUntil(() => dimer.level2Dimer_State, 10);
        GameObject gamma = dimer.gammaBond_Obj;
        // Fifty more steps check that the bond holds while the random forces keep acting.
        trial.Steps(50);

        Assert.Equal(1, dimer.vertical_Level);
        // gamma_Level is expected to equal the third dash-separated field of the gamma's tag.
        Assert.Equal(gamma.tag.Split('-')[2], dimer.gamma_Level);
        Assert.Same(dimer.gameObject, gamma.GetComponent<Bond1_State_Manager_Gamma>().bond1_Obj);
        Assert.True(gamma.GetComponent<Bond1_State_Manager_Gamma>().Bond1f);
        // The bonded dimer is expected to be held 75 units above its gamma; 0.01 leaves room for
        // float error.
        Assert.True(Vector3.Distance(gamma.transform.position + new Vector3(0, 75, 0), dimer.transform.position) < 0.01f);
    }

    // Nucleates the test-mode dimer, then puts a second one on top of it and lets it sense a GTP.
    static (States_Manager_Dimer lower, States_Manager_Dimer upper) Stack(Trial trial)
    {
        // Same nucleation as the test above: one step, then up to ten more until the lower dimer
        // bonds to a gamma.
        trial.Steps(1);
        States_Manager_Dimer lower = FirstDimer();
        trial.StepUntil(() => lower.level2Dimer_State, 10);
        // The second dimer goes 98 units above the lower one, flipped by a 180-degree turn about
        // x, which the tests treat as the stacking position.
        var upper = Object.Instantiate(trial.scene.dimerPrefab, lower.transform.position + new Vector3(0, 98, 0), Quaternion.Euler(180, 0, 0))
            .GetComponent<States_Manager_Dimer>();
        trial.Steps(1);
        // Set by hand after one step, the sense flag makes the upper dimer behave as if it had
        // sensed a GTP, with no real GTP present.
        upper.bondBDimer_GTP_Sense = true;
        return (lower, upper);
    }

    [Theory]
    [InlineData(5, true)]
    [InlineData(1, false)]
    public void ActiveDimerBondsOnTopOfABondedDimerUpToMtLength(int mtLength, bool bonds)
    {
        // With mtLength=5 the upper dimer, at vertical level 2, is within the limit and bonds.
        // With mtLength=1 it is expected to stay unbonded, at level 0 with an empty gamma_Level.
        using var trial = new Trial(true, "mtLength=" + mtLength);
        var (lower, upper) = Stack(trial);
        trial.Steps(3);

        Assert.Equal(bonds, upper.level2Dimer_State);
        Assert.Equal(bonds ? 2 : 0, upper.vertical_Level);
        Assert.Equal(bonds, lower.bond2Dimer_Obj == upper.gameObject && upper.bond1Dimer_Obj == lower.gameObject);
        Assert.Equal(bonds ? lower.gamma_Level : "", upper.gamma_Level);
    }

    [Fact]
    public void BondedDimersOnNeighbouringGammasBondLaterally()
    {
        // dimerCount=2 supplies the two dimers that the loop below pairs with the first two
        // gammas.
        using var trial = new Trial(false, "dimerCount=2", "brownForceMax=300");
        trial.Steps(1);
        States_Manager_Dimer[] dimers = Trial.All<States_Manager_Dimer>("Dimer");
        for (int i = 0; i < 2; i++)
        {
            // Each dimer is bonded to gamma i by setting its partner and status and calling
            // BondWithGamma directly, so the test does not wait for contact.
            dimers[i].gammaBond_Obj = trial.scene.gammas[i];
            dimers[i].bond1Gamma_Status = true;
            dimers[i].GetComponent<Actions_Manager_Dimer>().BondWithGamma();
        }
        trial.Steps(2);

        // Each lateral joint is expected on one side only: dimer 0's bond 3 holds dimer 1, and
        // dimer 1's bond 4 holds dimer 0. Only those two statuses turn true.
        Assert.Same(dimers[1].GetComponent<Rigidbody>(), dimers[0].bond3_Joint.connectedBody);
        Assert.Same(dimers[0].GetComponent<Rigidbody>(), dimers[1].bond4_Joint.connectedBody);
        Assert.Equal(new[] { true, false, false, true }, new[] { dimers[0].bond3Dimer_Status, dimers[0].bond4Dimer_Status,
            dimers[1].bond3Dimer_Status, dimers[1].bond4Dimer_Status });
        // Dimer 0's bond-3 site object is expected to be hidden once that bond is used.
        Assert.False(dimers[0].bond3_Obj.activeSelf);
        // A hundred more steps under brownForceMax=300 check that both dimers stay 75 units above
        // their gammas.
        trial.Steps(100);
        for (int i = 0; i < 2; i++)
        {
            Assert.True(Vector3.Distance(trial.scene.gammas[i].transform.position + new Vector3(0f, 75f, 0f), dimers[i].transform.position) < 0.01f);
        }
    }

    [Fact]
    public void HydrolysedDimerBreaksOffReleasingTheDimerBelowAndSpawnsAGtp()
    {
        // deHydMin=0 and deHydMax=1 remove the hydrolysis delay, and maxBreakIter=0 allows a break
        // draw on every try. With all bond probabilities at Trial's default of 0, the upper dimer
        // is expected to fall back within five steps.
        using var trial = new Trial(true, "deHydMin=0", "deHydMax=1", "maxBreakIter=0");
        var (lower, upper) = Stack(trial);
        // The first wait makes sure the upper dimer bonded before the second checks that it
        // dropped back to level 0.
        trial.StepUntil(() => upper.level2Dimer_State, 5);
        trial.StepUntil(() => upper.level0Dimer_State, 5);

        Assert.Equal(0, upper.vertical_Level);
        Assert.False(lower.bond2Dimer_Status);
        // A released bond is expected to point at the dimer's placeholder dummyGO_Obj, not at
        // null.
        Assert.Same(lower.dummyGO_Obj, lower.bond2Dimer_Obj);
        Assert.Null(upper.GetComponent<FixedJoint>());
        Assert.Equal("alpha_Level0_Material", Material(upper.GetComponent<Actions_Manager_Dimer>().alpha_Obj));
        GameObject gtp = Assert.Single(GameObject.FindGameObjectsWithTag("GTP"));
        // The new GTP is expected at offset (5, 10.5, 0) from the dimer that broke off.
        Assert.True(Vector3.Distance(upper.transform.position + new Vector3(5f, 10.5f, 0f), gtp.transform.position) < 0.01f);
    }

    // A dimer held by a gamma never breaks; one held by a dimer counts its tries up to maxBreakIter and then
    // draws against one less the sum of its bonds' probabilities; one that nothing holds draws at once.
    [Fact]
    public void BreakIsDrawnEveryMaxBreakIterTriesAgainstTheBondsProbabilities()
    {
        // With b1_Prob=1, a dimer held at bond 1 draws against 1 - 1 = 0, so reaching the third
        // try resets the counter without setting the break flag.
        using var trial = new Trial(true, "maxBreakIter=3", "b1_Prob=1");
        trial.Steps(1);
        States_Manager_Dimer dimer = FirstDimer();
        var actions = dimer.GetComponent<Actions_Manager_Dimer>();
        dimer.bond1Dimer_Status = true;
        dimer.bond1Gamma_Status = true;
        // Held by a gamma, the dimer counts no try at all.
        actions.Depolymerization_ProbEstimate();
        Assert.Equal(0, dimer.break_Iter);

        dimer.bond1Gamma_Status = false;
        // The first two tries count to 2; the third reaches maxBreakIter=3, draws and puts the
        // counter back to 0.
        actions.Depolymerization_ProbEstimate();
        actions.Depolymerization_ProbEstimate();
        Assert.Equal(2, dimer.break_Iter);
        actions.Depolymerization_ProbEstimate();
        Assert.Equal(0, dimer.break_Iter);
        Assert.False(dimer.drop2Level_0f);

        // Once bond 1 is freed nothing holds the dimer, so the draw is against 1 - 0 = 1 and the
        // break flag is set on the first call.
        dimer.bond1Dimer_Status = false;
        actions.Depolymerization_ProbEstimate();
        Assert.True(dimer.drop2Level_0f);
    }

    [Fact]
    public void DimerHeldByADimerHydrolysesAfterItsDelayAndOneHeldByNoDimerAtOnce()
    {
        // With deHydMin=4 and deHydMax=5, the test expects the fourth call and not the third to
        // set the hydrolysis flag.
        using var trial = new Trial(true, "deHydMin=4", "deHydMax=5");
        trial.Steps(1);
        States_Manager_Dimer dimer = FirstDimer();
        var actions = dimer.GetComponent<Actions_Manager_Dimer>();
        dimer.bond1Dimer_Status = true;
        for (int i = 0; i < 3; i++)
        {
            actions.HydrolyzeDimer_ProbEstimate();
        }
        Assert.False(dimer.deHydrolyzef);
        actions.HydrolyzeDimer_ProbEstimate();
        Assert.True(dimer.deHydrolyzef);
        // The hydrolysed state also shows in the alpha part's material.
        Assert.Equal("alpha_Level2_DH_Material", Material(actions.alpha_Obj));

        // With both flags cleared, a dimer held by no dimer hydrolyses on the first call, without
        // the delay.
        dimer.deHydrolyzef = false;
        dimer.bond1Dimer_Status = false;
        actions.HydrolyzeDimer_ProbEstimate();
        Assert.True(dimer.deHydrolyzef);
    }

    // The break flag holds for a hundred steps; a bonded dimer's bond statuses follow the objects it is bonded to.
    [Fact]
    public void BreakFlagLastsAHundredStepsAndBondStatusesFollowThePartners()
    {
        // A GTP delay of about a thousand steps keeps the GTP from turning during this test.
        using var trial = new Trial(true, "gtpTransMin=1000", "gtpTransMax=1001");
        trial.Steps(1);
        States_Manager_Dimer dimer = FirstDimer();
        // Set by hand, the break flag is expected to survive 99 steps and be cleared on the 100th.
        dimer.drop2Level_0f = true;
        trial.Steps(99);
        Assert.True(dimer.drop2Level_0f);
        trial.Steps(1);
        Assert.False(dimer.drop2Level_0f);

        dimer.level2Dimer_State = true;
        dimer.bond1Gamma_Status = true;
        dimer.bond1Dimer_Status = true;
        // bond2Dimer_Obj now points at a gamma, so bond 2's status is expected to turn true. Bond
        // 1 was set true with no partner object and is expected to drop.
        dimer.bond2Dimer_Obj = trial.scene.gammas[0];
        trial.Steps(1);
        Assert.False(dimer.bond1Dimer_Status);
        Assert.True(dimer.bond2Dimer_Status);
    }

    [Fact]
    public void ResetReleasesThePartnerOnEachOfTheFourBonds()
    {
        // Five dimers: d[0] at the centre and one partner for each of its four bonds.
        using var trial = new Trial(false, "dimerCount=5");
        trial.Steps(1);
        States_Manager_Dimer[] d = Trial.All<States_Manager_Dimer>("Dimer");
        States_Manager_Dimer dimer = d[0];
        dimer.level0Dimer_State = false;
        dimer.level2Dimer_State = true;
        (dimer.bond1Dimer_Obj, dimer.bond1Dimer_Status, d[1].bond2Dimer_Status) = (d[1].gameObject, true, true);
        (dimer.bond2Dimer_Obj, dimer.bond2Dimer_Status, d[2].bond1Dimer_Status) = (d[2].gameObject, true, true);
        (dimer.bond3Dimer_Obj, dimer.bond3Dimer_Status, d[3].bond4Dimer_Status) = (d[3].gameObject, true, true);
        (dimer.bond4Dimer_Obj, dimer.bond4Dimer_Status, d[4].bond3Dimer_Status) = (d[4].gameObject, true, true);
        // Each partner's matching status was set true beforehand (bond 1 pairs with the partner's
        // bond 2, bond 3 with bond 4), so the release on each bond can be seen.
        dimer.GetComponent<Actions_Manager_Dimer>().Reset2Level0();

        Assert.Equal(new[] { false, false, false, false },
            new[] { d[1].bond2Dimer_Status, d[2].bond1Dimer_Status, d[3].bond4Dimer_Status, d[4].bond3Dimer_Status });
        Assert.All(new[] { dimer.bond1Dimer_Obj, dimer.bond2Dimer_Obj, dimer.bond3Dimer_Obj, dimer.bond4Dimer_Obj },
            o => Assert.Same(dimer.dummyGO_Obj, o));
        // d[2]'s bond-1 site is expected to be shown again once its partner lets go.
        Assert.True(d[2].bond1_Obj.activeSelf);
        Assert.True(dimer.level0Dimer_State);
    }

    [Fact]
    public void DimerWalksByBrownianForcesUntilItsStopFlag()
    {
        // brownForceMax=300 is expected to give the lone dimer a velocity within three steps.
        using var trial = new Trial(false, "dimerCount=1", "brownForceMax=300");
        trial.Steps(3);
        States_Manager_Dimer dimer = FirstDimer();
        var body = dimer.GetComponent<Rigidbody>();
        Assert.NotEqual(Vector3.zero, body.velocity);

        // Brownian motion is turned off and the stop flag on. After one step, the body is expected
        // to keep exactly its position, with zero velocity.
        dimer.brownian_Motionf = false;
        dimer.stop_Motionf = true;
        trial.Steps(1);
        Vector3 stopped = dimer.transform.position;
        trial.Steps(3);
        Assert.Equal(Vector3.zero, body.velocity);
        Assert.Equal(stopped, dimer.transform.position);
    }
}
