// Stand-in for RotaryHeart's SerializableDictionary package: a dictionary that Unity can serialize.
using System.Collections.Generic;

namespace RotaryHeart.Lib.SerializableDictionary
{
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue> { }
}
