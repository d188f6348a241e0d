/*
 * Closes SerializableDictionary over concrete key and value types, so BinaryFormatter can store
 * them and ProfileBinder can list each one by type. The protected constructor taking
 * SerializationInfo is what the formatter calls when reading a dictionary back, passing the saved
 * data to the base class. Int-keyed dictionaries are built with IntEqualityComparer, while
 * string-keyed ones use the base class's default.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace game
{
    [Serializable]
    public class StringToStringDict : SerializableDictionary<string, string>
    {
        public StringToStringDict() {}
        protected StringToStringDict(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    [Serializable]
    public class StringToIntDict : SerializableDictionary<string, int>
    {
        public StringToIntDict() {}
        protected StringToIntDict(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    [Serializable]
    public class IntToIntDict : SerializableDictionary<int, int>
    {
        /// <summary>
        /// Using the serializable IntEqualityComparer keeps the comparer among the types
        /// ProfileBinder accepts when the dictionary is read back.
        /// </summary>
        public IntToIntDict() : base(new IntEqualityComparer()) {}
        protected IntToIntDict(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }

    [Serializable]
    public class IntToLevelStatisticsDict : SerializableDictionary<int, LevelStatistics>
    {
        public IntToLevelStatisticsDict() : base(new IntEqualityComparer()) { }
        protected IntToLevelStatisticsDict(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class IntToRepeatItemLevel : SerializableDictionary<int, RepeatItemLevel>
    {
        public IntToRepeatItemLevel() : base(new IntEqualityComparer()) { }
        protected IntToRepeatItemLevel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
