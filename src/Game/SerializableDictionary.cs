using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace game
{
    /// <summary>
    /// A dictionary that the profile files keep: BinaryFormatter saves it through Dictionary's own
    /// serialization.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializableDictionary() { }

        public SerializableDictionary(IEqualityComparer<TKey> comparer) : base(comparer) { }

        protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
