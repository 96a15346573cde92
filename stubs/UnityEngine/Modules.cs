// Stand-in for the Unity engine's smaller modules (EventSystems, SceneManagement, AI, Serialization), which are
// not on these machines.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // There are no scene files: a loaded scene is empty until the host builds it.
    public static class SceneManager
    {
        static Scene activeScene = new Scene { name = "" };

        public static Scene GetActiveScene() => activeScene;

        public static void LoadScene(string sceneName)
        {
            activeScene = new Scene { name = sceneName };
            foreach (var go in PlayerLoop.objects.Where(o => o.transform.parent == null && o.InScene && !o.keepOnLoad).ToList())
                Object.Destroy(go);
        }
    }
}

namespace UnityEngine.AI
{
    // Moves its transform straight toward the destination by speed * deltaTime each frame unless stopped.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        Vector3 target;
        bool hasPath;

        public Vector3 destination
        {
            get => target;
            set
            {
                target = value;
                hasPath = true;
            }
        }

        public bool isStopped { get; set; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            return true;
        }

        void Update()
        {
            if (hasPath && !isStopped)
                transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
