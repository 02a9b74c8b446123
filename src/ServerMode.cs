/// <summary>
/// How a match finds its players: none, a random room, or a custom room created or searched for.
/// </summary>
public enum ServerMode
{
	OFFLAIN,
	RANDOM,
	CUSTOM_CREATE,
	CUSTOM_SEARCH
}
