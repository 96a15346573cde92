// Stand-in for the Unity engine (UnityEngine.Object), which is not on these machines: a destroyed object
// compares equal to null, Destroy takes effect at the end of the frame, Instantiate copies what Unity serializes.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        string objectName = "";

        // A component's name is its GameObject's, as in Unity.
        public string name
        {
            get => this is Component c && !(c.gameObject is null) ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c && !(c.gameObject is null))
                    c.gameObject.name = value;
                else
                    objectName = value;
            }
        }

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = !a, bNull = !b;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
                PlayerLoop.pendingDestroys.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Serializer.Instantiate(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Serializer.Instantiate(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Serializer.Instantiate(original, null, (position, rotation));
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(System.Type type)
        {
            var so = (ScriptableObject)System.Activator.CreateInstance(type, true);
            Serializer.FillDefaults(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }
}
