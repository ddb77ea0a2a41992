/*
 * Drives one dimer agent with a behaviour tree that is ticked once per physics step. Conditions
 * read flags on the dimer's state manager, which the sense triggers set, and actions call the
 * action manager, which changes states, joints and materials. The parallel root has four branches:
 * a hydrolysis timer, a probabilistic depolymerization check, bond formation (GTP activation to
 * level 1, then a vertical bond, then lateral bonds) and flag-driven reset and motion.
 */
using System;
using UnityEngine;
using CleverCrow.Fluid.BTs.Trees;
using CleverCrow.Fluid.BTs.Tasks;

public class BT_Manager_Dimer : MonoBehaviour
{
    // Public global variables
    public GameObject Actions_Manager_Obj;
    public GameObject State_Manager_Obj;

    // Private global variables
    Actions_Manager_Dimer Actions_Manager;
    States_Manager_Dimer State_Manager;

    // Behavior tree is defined here
    [SerializeField] BehaviorTree _thisTree;

    void Awake()
    {
        // Get Action and State Manager Ref
        Actions_Manager = Actions_Manager_Obj.GetComponent<Actions_Manager_Dimer>();
        // The lambdas below capture these fields, so every tick reads the live flags rather than
        // values copied at build time.
        State_Manager = State_Manager_Obj.GetComponent<States_Manager_Dimer>();

        // Update the BT
        _thisTree = new BehaviorTreeBuilder(gameObject)
            .Parallel("parallel")

                // De-Hydrolyze the Dimer and Break the bonds at the same time.
                .Sequence("sequence")
                    .Condition("Check to DeHydrolyze", () => State_Manager.level2Dimer_State && !State_Manager.deHydrolyzef)

                    .Do("Estimate Hydrolyze Probability", () =>
                    {
                        // Counts ticks spent at level 2. The flag is set once the count reaches
                        // maxDeHydrolyze_Iter, or at once if there is no bond1. After that, this
                        // condition fails and the branch stops counting.
                        Actions_Manager.HydrolyzeDimer_ProbEstimate();  return TaskStatus.Success;
                    })
                .End()

                // Pre computations before breaking the dimer
                .Sequence("sequence")
                    .Condition("Check if DeHydrolyzed", () => State_Manager.deHydrolyzef )
                    
                    .Do("Estimate Probability", () =>
                    {
                        // Runs on every tick after hydrolysis, but only while bond1Gamma_Status is
                        // false. It sums the probabilities of the bonds present and sets
                        // drop2Level_0f with chance 1 minus that sum. For example, b1_prob 0.3
                        // plus b2_prob 0.2 gives a 0.5 chance.
                        Actions_Manager.Depolymerization_ProbEstimate();  return TaskStatus.Success;
                    })

                    .Condition("Check to DePolymerize", () => State_Manager.drop2Level_0f)     // Decisions Ahoy!
                    
                    .Do("DePolymerize - Drop to Level 0", () =>      // Actual Break Operation
                    {
                        // Breaks the joints, notifies the bonded neighbours, respawns a GTP if the
                        // dimer was at level 2, then resets to level 0. The last branch also tests
                        // drop2Level_0f, so the same flag can reach Reset2Level0 from two places.
                        Actions_Manager.Reset2Level0();  return TaskStatus.Success;
                    })
                .End()

        ////////////////////////////////////////////////// Forming of Bonds

                .Selector("selector")

                    .Sequence("sequence")
                        .Condition("Check Level - 0", () => State_Manager.level0Dimer_State)     // Precondition to bind GTP. Else there is no point.
                        .Condition("Check for GTP", () => State_Manager.bondBDimer_GTP_Sense)   // To get to Level 1, Check first for GTP ----\/ Do or else
                        .Do("Change Dimer State to Active", () =>
                        {
                            // Body_Sense_Dimer sets the sense flag and the GTP object when an
                            // active GTP enters. This action destroys that GTP, moves to level 1
                            // and enables bond zones 1 and 2. Because this is a selector, at most
                            // one of the bond-forming sequences runs per tick.
                            Actions_Manager.ActivateDimerFromGTP(); return TaskStatus.Success;
                        })
                    .End()


                    .Sequence("sequence")
                        .Condition("Check Level - 1", () => State_Manager.level1Dimer_State)   // Additionally once the GTP dimer is made, Gamma then detects if there is an active GTP dimer

                        .Condition("Check Bond - 1 Status", () => !State_Manager.bond1Dimer_Status)

                        .Selector("selector")

                            .Sequence("sequence")

                                .Condition("Check Gamma Bond Detection", () => State_Manager.bond1Dimer_Gamma_Sense)
                                
                                .Do("Form Gamma Bond", () =>
                                {
                                    // The gamma branch comes first, so gamma wins if both are
                                    // sensed. BondWithGamma places the dimer 75 units above the
                                    // gamma, joins them with a joint, sets level 2 and sets
                                    // vertical_Level to 1.
                                    Actions_Manager.BondWithGamma();  return TaskStatus.Success;
                                })

                            .End()
                            

                            .Sequence("sequence")
                            
                                .Condition("Check Active Tubulin", () => State_Manager.bond1Dimer_Dimer_Sense)
                                
                                .Condition("Check Max Length for Simulations Purposes", () => State_Manager.detectedVertical_Level < State_Manager.max_Level)
                                
                                .Do("Form Dimer Bond", () =>
                                {
                                    // The new vertical_Level is the lower dimer's level plus 1.
                                    // With max_Level 10, a detected level of 9 is allowed and
                                    // becomes 10, while a detected level of 10 is refused.
                                    Actions_Manager.BondWithL2Dimer();  return TaskStatus.Success;
                                })
                            
                            .End()
                    
                        .End()
                    .End()

                    // Formation of Lateral Bonds - Both can occur together
                    .Sequence("sequence")
                        .Condition("Check Level - 2", () => State_Manager.level2Dimer_State)

                        .Selector("selector")

                            // Formation of Lateral Bond - 3
                            .Sequence("sequence")
                                .Condition("Check Bond3 Status", () => !State_Manager.bond3Dimer_Status)
                                .Condition("Check Bond3 Detection", () => State_Manager.bond3Dimer_Dimer_Sense)
                                .Do("Bond with adj unit", () =>
                                {
                                    // Bond 3 is tried before bond 4. If it forms on this tick,
                                    // bond 4 waits for a later tick while its status stays false.
                                    Actions_Manager.BondWithAdjDimer3(); return TaskStatus.Success;
                                })
                            .End()

                            // Formation of Lateral Bond - 4
                            .Sequence("sequence")
                                .Condition("Check Bond4 Status", () => !State_Manager.bond4Dimer_Status)
                                .Condition("Check Bond4 Detection", () => State_Manager.bond4Dimer_Dimer_Sense)
                                .Do("Bond with adj unit", () =>
                                {
                                    // Sets bond4_Joint and bond4Dimer_Status, and hides the bond 4
                                    // zone so it is not sensed again.
                                    Actions_Manager.BondWithAdjDimer4(); return TaskStatus.Success;
                                })
                            .End()

                        .End()
                    .End()
                    
                .End()

        //////////////////////////////////////////////////

                // Do run all the Flagged events
                .Selector("selector")
                
                    .Sequence("sequence")
                        .Condition("Break Bonds Flag", () => State_Manager.drop2Level_0f)
                        .Do("Break Bonds", () =>
                        {
                            // The reset takes priority over motion. Brownian motion is checked
                            // before stopping, so at most one motion action runs per tick.
                            Actions_Manager.Reset2Level0(); return TaskStatus.Success;
                        })
                    .End()

                    .Sequence("sequence")
                        .Condition("Check RandomWalk Flag", () => State_Manager.brownian_Motionf)
                        .Do("Random Walk", () =>
                        {
                            // Picks a new force each tick, with each axis drawn uniformly within
                            // ±brownian_Force_Magnitude. body_Actuate_Dimer applies that stored
                            // force on every physics step until it is replaced.
                            Actions_Manager.RandomMotion(); return TaskStatus.Success;
                        })
                    .End()

                    .Sequence("sequence")
                        .Condition("Stop Motion Flag", () => State_Manager.stop_Motionf)
                        .Do("Stop Walk", () =>
                        {
                            // Clears the stored force and the velocity. It is reached only when
                            // the reset and random-walk sequences both fail.
                            Actions_Manager.StopMotion(); return TaskStatus.Success;
                        })
                    .End()

                .End()

        .Build();
    }

    // FixedUpdate is called every physics step
    void FixedUpdate()
    {
        // Cycle the Behavior Tree
        _thisTree.Tick();
    }    
}
