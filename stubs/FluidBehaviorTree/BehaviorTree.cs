// Stand-in for the Fluid Behavior Tree package: a working replacement of the builder calls that the
// scripts make (Parallel, Sequence, Selector, Condition, Do, End, Build) and of BehaviorTree.Tick.
using System;
using System.Collections.Generic;
using CleverCrow.Fluid.BTs.Tasks;
using CleverCrow.Fluid.BTs.Tasks.Actions;
using UnityEngine;

namespace CleverCrow.Fluid.BTs.Tasks
{
    public enum TaskStatus
    {
        Success,
        Failure,
        Continue
    }

    public abstract class TaskBase
    {
        public string Name;

        public abstract TaskStatus Update();
    }

    // Success when its function returns true, else Failure.
    public class ConditionGeneric : TaskBase
    {
        public Func<bool> updateLogic;

        public override TaskStatus Update() => updateLogic() ? TaskStatus.Success : TaskStatus.Failure;
    }

    public abstract class CompositeBase : TaskBase
    {
        public readonly List<TaskBase> Children = new List<TaskBase>();
    }

    // Ticks its children in order and stops at the first whose status is not passOn, returning that.
    public abstract class OrderedComposite : CompositeBase
    {
        readonly TaskStatus passOn;

        protected OrderedComposite(TaskStatus passOn)
        {
            this.passOn = passOn;
        }

        public override TaskStatus Update()
        {
            foreach (TaskBase child in Children)
            {
                TaskStatus status = child.Update();
                if (status != passOn) return status;
            }
            return passOn;
        }
    }

    // Stops at the first child that is not Success.
    public class Sequence : OrderedComposite
    {
        public Sequence() : base(TaskStatus.Success)
        {
        }
    }

    // Stops at the first child that is not Failure.
    public class Selector : OrderedComposite
    {
        public Selector() : base(TaskStatus.Failure)
        {
        }
    }

    // Ticks every child: Failure if any failed, Success if all succeeded, else Continue.
    public class Parallel : CompositeBase
    {
        public override TaskStatus Update()
        {
            int successes = 0, failures = 0;
            foreach (TaskBase child in Children)
            {
                TaskStatus status = child.Update();
                if (status == TaskStatus.Success) successes++;
                if (status == TaskStatus.Failure) failures++;
            }
            return failures > 0 ? TaskStatus.Failure : successes == Children.Count ? TaskStatus.Success : TaskStatus.Continue;
        }
    }
}

namespace CleverCrow.Fluid.BTs.Tasks.Actions
{
    // The task that Do adds: returns what its function returns.
    public class ActionGeneric : TaskBase
    {
        public Func<TaskStatus> updateLogic;

        public override TaskStatus Update() => updateLogic();
    }
}

namespace CleverCrow.Fluid.BTs.Trees
{
    public class BehaviorTree
    {
        public readonly GameObject Owner;
        public TaskBase Root;

        public BehaviorTree(GameObject owner)
        {
            Owner = owner;
        }

        // Runs the tree once from the root.
        public TaskStatus Tick() => Root.Update();
    }

    public class BehaviorTreeBuilder
    {
        readonly BehaviorTree tree;
        readonly Stack<CompositeBase> open = new Stack<CompositeBase>();

        public BehaviorTreeBuilder(GameObject owner)
        {
            tree = new BehaviorTree(owner);
        }

        public BehaviorTreeBuilder Parallel(string name) => Open(new Parallel { Name = name });
        public BehaviorTreeBuilder Sequence(string name) => Open(new Sequence { Name = name });
        public BehaviorTreeBuilder Selector(string name) => Open(new Selector { Name = name });

        public BehaviorTreeBuilder Condition(string name, Func<bool> action) =>
            Add(new ConditionGeneric { Name = name, updateLogic = action });

        public BehaviorTreeBuilder Do(string name, Func<TaskStatus> action) =>
            Add(new ActionGeneric { Name = name, updateLogic = action });

        // Closes the innermost open composite.
        public BehaviorTreeBuilder End()
        {
            open.Pop();
            return this;
        }

        // Closes any composite still open and returns the tree.
        public BehaviorTree Build()
        {
            open.Clear();
            return tree;
        }

        BehaviorTreeBuilder Open(CompositeBase composite)
        {
            if (open.Count == 0) tree.Root = composite;
            else open.Peek().Children.Add(composite);
            open.Push(composite);
            return this;
        }

        BehaviorTreeBuilder Add(TaskBase task)
        {
            open.Peek().Children.Add(task);
            return this;
        }
    }
}
