/*
 * Serializable generic key-value holder whose private fields Unity serializes, with properties
 * that read and write them directly.
 */
using UnityEngine;

namespace Library.Data
{
    [System.Serializable]
    public class Pair<T1, T2>
    {
        [SerializeField]
        private T1 key;
        public T1 Key
        {
            get {
                return key;
            }
            set {
                key = value;
            }
        }

        [SerializeField]
        private T2 value;
        public T2 Value
        {
            get {
                return value;
            }
            set {
                // The this qualifier sets the field instead of the setter's implicit value
                // parameter, which shares its name.
                this.value = value;
            }
        }

        public Pair(T1 _key, T2 _value)
        {
            key = _key;
            value = _value;
        }
    }
}
