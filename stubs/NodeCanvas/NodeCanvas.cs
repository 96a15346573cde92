// Stand-in for NodeCanvas (NodeCanvas.Framework, ParadoxNotion), which is not on these machines. The behaviour-tree
// graph is an editor asset and is not written: a BehaviourTree here is the list of action tasks that the graph
// would run in order for its agent, each frame while the blackboard's bool variable RunWhile is true.
using System.Collections.Generic;
using UnityEngine;

namespace NodeCanvas.Framework
{
    public class Blackboard : MonoBehaviour
    {
        readonly Dictionary<string, object> variables = new Dictionary<string, object>();

        public T GetVariableValue<T>(string varName) => variables.TryGetValue(varName, out var value) && value is T t ? t : default;

        public void SetVariableValue(string varName, object value) => variables[varName] = value;
    }

    public class BBParameter<T>
    {
        public T value;
    }

    public abstract class Task
    {
        public Component agent { get; internal set; }
    }

    public abstract class ActionTask : Task
    {
        public bool isRunning { get; private set; }

        protected virtual void OnExecute()
        {
        }

        public void EndAction() => isRunning = false;

        internal void Execute(Component agent)
        {
            this.agent = agent;
            isRunning = true;
            OnExecute();
        }
    }
}

namespace NodeCanvas.BehaviourTrees
{
    using NodeCanvas.Framework;

    [CreateAssetMenu(menuName = "ParadoxNotion/NodeCanvas/Behaviour Tree")]
    public class BehaviourTree : ScriptableObject
    {
        public string RunWhile;
        public List<ActionTask> Tasks = new List<ActionTask>();
    }

    public class BehaviourTreeOwner : MonoBehaviour
    {
        public BehaviourTree behaviour;

        void Update()
        {
            if (behaviour == null || !GetComponent<Blackboard>().GetVariableValue<bool>(behaviour.RunWhile))
                return;
            foreach (var task in behaviour.Tasks)
            {
                task.Execute(this);
                if (task.isRunning)
                    return;
            }
        }
    }
}

// The game imports these namespaces and uses nothing of them; a namespace only reaches another assembly
// through a type in it.
namespace NodeCanvas.DialogueTrees
{
    public class DialogueTree : ScriptableObject
    {
    }
}

namespace ParadoxNotion
{
    public static class StringUtils
    {
    }
}

namespace ParadoxNotion.Design
{
    [System.AttributeUsage(System.AttributeTargets.Class)]
    public sealed class CategoryAttribute : System.Attribute
    {
    }
}

namespace ParadoxNotion.Serialization
{
    public static class JSONSerializer
    {
    }
}
