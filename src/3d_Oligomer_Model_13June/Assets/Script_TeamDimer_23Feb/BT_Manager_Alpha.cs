/*
 * Builds a Fluid Behavior Tree for an Alpha monomer once in Awake and ticks it each physics step.
 * Under a Parallel node, two branches each form a bond, at site 1 or 2, when that site is free and
 * a partner is sensed, while a Selector drives motion. Every decision reads flags on
 * States_Manager_Alpha and acts through Actions_Manager_Alpha.
 */
using CleverCrow.Fluid.BTs.Tasks;
using CleverCrow.Fluid.BTs.Tasks.Actions;
using CleverCrow.Fluid.BTs.Trees;
using UnityEngine;
using static CleverCrow.Fluid.BTs.Trees.BehaviorTreeBuilder;

public class BT_Manager_Alpha : MonoBehaviour
{
    public GameObject Actions_Manager_Obj;
    public GameObject State_Manager_Obj;
    private Actions_Manager_Alpha Actions_Manager;
    private States_Manager_Alpha State_Manager;

    [SerializeField]
    private BehaviorTree _thisTree;    

    private void Awake()
    {
        Actions_Manager = Actions_Manager_Obj.GetComponent<Actions_Manager_Alpha>();
        State_Manager = State_Manager_Obj.GetComponent<States_Manager_Alpha>();

        _thisTree = new BehaviorTreeBuilder(gameObject)
            .Parallel("parallel")
                .Sequence("sequence")
                .Condition("Check Bond 1 Available", () => !State_Manager.bonding1f)
                .Condition("Check Bond 1 Sensing", () => State_Manager.bond1_Sense)
                .Do("Create Bond", () =>
                {
                    Actions_Manager.CreateBond(1);
                    return TaskStatus.Success;
                })
                    .End()

                .Sequence("sequence")
                .Condition("Check Bond 2 Available", () => !State_Manager.bonding2f)
                .Condition("Check Bond 2 Sensing", () => State_Manager.bond2_Sense)
                .Do("Create Bond", () =>
                {
                    Actions_Manager.CreateBond(2);
                    return TaskStatus.Success;
                })
                .End()
                
                .Selector("selector")
                .Sequence("sequence")
                .Condition("Check RandomWalk Flag", () => State_Manager.randomMotionf)
                .Do("Random Walk", () =>
                {
                    Actions_Manager.RandomMotion();
                    return TaskStatus.Success;
                })
                .End()
                .Sequence("sequence")
                .Condition("Stop Motion Flag", () => State_Manager.stopMotionf)
                .Do("Stop Walk", () =>
                {
                    Actions_Manager.StopMotion();
                    return TaskStatus.Success;
                })
                .End()  
                .End()     
            .End()
            .Build();   
    }

    private void FixedUpdate()
    {
        // Ticking in FixedUpdate keeps the tree's decisions in step with the forces the actuators
        // apply.
        _thisTree.Tick();        
    }
}
