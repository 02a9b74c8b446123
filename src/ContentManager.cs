/*
 * Single shared instance that holds tables of arenas and cars edited in the Inspector, each keyed
 * by an int ID. Static properties read these tables from the first instance to wake. CarsUnique
 * copies the car table without the entries whose value is "NEW".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RotaryHeart.Lib.SerializableDictionary;

public class ContentManager : MonoBehaviour
{
    private static ContentManager _main;
    public static ContentManager main { get { return _main; } }

    void Awake()
    {
        if (!_main) _main = this;
        else Destroy(this);
    }

    [SerializeField]
    private ArenaDictionary arenas;

    public static ArenaDictionary Arenas
    {
        // Reading this before any instance has woken throws a NullReferenceException, because main
        // is null.
        get { return main.arenas; }
    }

    [Serializable]
    public class ArenaDictionary : SerializableDictionaryBase<int, ArenaItem> { }

    [Serializable]
    public class ArenaItem
    {
        public string name;
        public Sprite sprite;
        public int price;
    }

    [SerializeField]
    private CarDictionary cars;
    public static CarDictionary Cars
    {
        get { return main.cars; }
    }


    [Serializable]
    public class CarDictionary : SerializableDictionaryBase<int, string> { }

    public static ContentManager.CarDictionary CarsUnique()
    {
        ContentManager.CarDictionary newCarDict = new ContentManager.CarDictionary();
        foreach (KeyValuePair<int, string> entry in Cars)
        {
            if (entry.Value == "NEW")
                continue;
            else
            {
                // Contains compares the key and the value together, not just the key.
                if (!newCarDict.Contains(entry))
                    newCarDict.Add(entry.Key, entry.Value);
            }
        }
        return newCarDict;
    }
}
