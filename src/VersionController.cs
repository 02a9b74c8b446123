using UnityEngine;

/// <summary>
/// The build's version (free or paid), its graphics quality (0 low, 1 medium, 2 high) and its icon.
/// </summary>
public class VersionController : MonoBehaviour
{
    public enum Versions
    {
        FREE,
        PAID
    }

    private static VersionController _main;

    [SerializeField] private Versions version;
    [SerializeField] [Range(0, 2)] private int quality = 2;
    [SerializeField] private Sprite appIcon;

    void Awake()
    {
        if (!_main) _main = this;
        else Destroy(this);
    }

    public static Versions Version { get { return _main.version; } }

    public static int Quality { get { return _main.quality; } }

    public static Sprite AppIcon { get { return _main.appIcon; } }
}
