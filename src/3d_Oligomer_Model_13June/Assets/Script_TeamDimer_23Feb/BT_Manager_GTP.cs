/*
 * Builds a behaviour tree for the GTP body in Start and ticks it each physics step. Under a
 * Parallel node, one branch switches the body from GDP to GTP once State_Manager_GTP raises
 * changef, and a Selector prefers random walk over stopping.
 */
using CleverCrow.Fluid.BTs.Tasks;

using UnityEngine;
using CleverCrow.Fluid.BTs.Trees;


public class BT_Manager_GTP : MonoBehaviour
{
    // Game Objects
    public GameObject Actions_Manager_Obj;
    public GameObject State_Manager_Obj;

    //Script Allottment
    private Action_Manager_GTP Actions_Manager;
    private State_Manager_GTP State_Manager;

    [SerializeField] private BehaviorTree _thisTree;
    void Start()
    {
        Actions_Manager = Actions_Manager_Obj.GetComponent<Action_Manager_GTP>();
        State_Manager = State_Manager_Obj.GetComponent<State_Manager_GTP>();
        _thisTree = new BehaviorTreeBuilder(gameObject)
            .Parallel("parallel")
                .Sequence("sequence")
                    .Condition("Check for GDP to GTP Change", () => State_Manager.changef)
                    .Do("Change State form GDP to GTP", () =>
                   {
                       Actions_Manager.ChangeState();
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
    void FixedUpdate()
    {
        _thisTree.Tick();
    }
}
