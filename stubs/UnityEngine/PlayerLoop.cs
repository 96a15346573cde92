// Stand-in for the Unity engine's player loop, which is not on these machines: the Unity messages (Awake,
// OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), coroutines and end-of-frame destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        internal static readonly List<Exception> errors = new List<Exception>();
        internal static int frameCount;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Step(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame();
            foreach (var b in LiveBehaviours())
                if (b.live && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in LiveBehaviours())
                if (b.live && b.started)
                    Send(b, "Update");
            RunCoroutines(false);
            foreach (var b in LiveBehaviours())
                if (b.live && b.started)
                    Send(b, "LateUpdate");
            RunCoroutines(true);
            var due = pendingDestroys.Where(p => p.time <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var p in due)
                DestroyNow(p.obj);
            Input.EndFrame();
        }

        static List<Behaviour> LiveBehaviours()
        {
            return objects.Where(o => o.InScene && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Behaviour>()).Where(b => b.live).ToList();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToList())
            {
                if (c.done)
                    continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                else if (c.ReadyToResume(endOfFrame))
                    c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }

        // Brings every behaviour under root in line with its activation: Awake once, then OnEnable / OnDisable.
        internal static void Refresh(GameObject root)
        {
            foreach (var b in root.GetComponentsInChildren<Behaviour>(true))
            {
                if (b.destroyed || b.gameObject == null)
                    continue;
                bool active = b.gameObject.InScene && b.gameObject.activeInHierarchy;
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
                active = active && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
                if (active && !b.live)
                {
                    b.live = true;
                    Send(b, "OnEnable");
                }
                else if (!active && b.live)
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                var behaviours = go.GetComponentsInChildren<Behaviour>(true);
                foreach (var b in behaviours.Where(b => b.live))
                {
                    b.live = false;
                    Send(b, "OnDisable");
                }
                foreach (var b in behaviours.Where(b => b.awoken))
                    Send(b, "OnDestroy");
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                if (component is Behaviour b)
                {
                    if (b.live)
                    {
                        b.live = false;
                        Send(b, "OnDisable");
                    }
                    if (b.awoken)
                        Send(b, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
                c.destroyed = true;
            foreach (var child in go.transform.children)
                MarkDestroyed(child.gameObject);
        }

        // Calls a Unity message on a behaviour, as the engine does: a thrown exception is logged and the frame goes on.
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMessage(target.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                object result = method.Invoke(target, args);
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included; Unity allows this for Start but reports an error for Update.
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            if (messages.TryGetValue((type, message), out var found))
                return found;
            for (Type t = type; t != null && t != typeof(Behaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == argCount);
                if (found != null)
                    break;
            }
            messages[(type, message)] = found;
            return found;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingFor;
        int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool ReadyToResume(bool endOfFrame)
        {
            if (waitingFor is Coroutine other)
                return other.done;
            if (waitingFor is WaitForEndOfFrame)
                return endOfFrame;
            // Timed waits are not modelled: any yielded object other than an IEnumerator, a
            // Coroutine or WaitForEndOfFrame resumes one frame later, after Update, whereas
            // Unity's WaitForSeconds waits out its seconds.
            return !endOfFrame && PlayerLoop.frameCount >= resumeFrame;
        }

        internal void Advance()
        {
            while (stack.Count > 0)
            {
                bool more;
                try
                {
                    more = stack.Peek().MoveNext();
                }
                catch (Exception e)
                {
                    PlayerLoop.LogException(e);
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                object current = stack.Peek().Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                resumeFrame = PlayerLoop.frameCount + 1;
                return;
            }
            done = true;
        }
    }
}
