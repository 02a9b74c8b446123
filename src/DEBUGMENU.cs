using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Debug overlay: one button per added entry, which runs the entry's action.
/// </summary>
public class DEBUGMENU : MonoBehaviour
{
    private static readonly Dictionary<string, UnityAction> actions = new Dictionary<string, UnityAction>();

    /// <summary>
    /// Adding a name again replaces its action.
    /// </summary>
    public static void Add(string name, UnityAction action)
    {
        actions[name] = action;
    }

    void OnGUI()
    {
        foreach (var entry in new List<KeyValuePair<string, UnityAction>>(actions))
        {
            if (GUILayout.Button(entry.Key))
            {
                entry.Value();
            }
        }
    }
}
