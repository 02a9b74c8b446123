/// <summary>
/// The match kinds that Game.Mode has presets for.
/// </summary>
public enum GameMode
{
	CLASSIC_OFFLAIN,
	CLASSIC,
	BATTLE
}
