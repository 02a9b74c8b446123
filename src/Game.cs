/*
 * Keeps game configuration in PlayerPrefs. GameSettings reads and writes its server mode and cloud
 * region directly to prefs. Game.Settings builds a fresh object from the stored player count,
 * timer and lives, and its setter stores only those three. Setting Game.Mode stores the mode and
 * then writes that mode's preset, so callers pick a mode first and read Settings afterwards.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;

public class GameSettings
{
	public int ArenaID;
	public int MaxPlayers = 6;
	public float TimerHit = 30f;
	public int Lives = 1;

	public ServerMode Server
	{
		get { return (ServerMode)PlayerPrefs.GetInt("LobbyMode"); }
		set { PlayerPrefs.SetInt("LobbyMode", (int)value); }
	}
	public CloudRegionCode CloudRegion
	{
		get { return (CloudRegionCode)PlayerPrefs.GetInt("CloudRegion"); }
		set { PlayerPrefs.SetInt("CloudRegion", (int)value); }
	}
}

public class Game
{
	public static bool IsOnline
	{
		get { return PhotonNetwork.connected; }
	}

	public static GameSettings Settings
	{
		get
		{
			// Each read builds a new object, so changing a field of the result stores nothing
			// until the object is assigned back. Missing keys read as 0.
			return new GameSettings()
			{
				MaxPlayers = PlayerPrefs.GetInt("MaxPlayers"),
				TimerHit = PlayerPrefs.GetFloat("TimerSec"),
				Lives = PlayerPrefs.GetInt("Lives")
			};
		}
		set
		{
			PlayerPrefs.SetInt("MaxPlayers", value.MaxPlayers);
			PlayerPrefs.SetFloat("TimerSec", value.TimerHit);
			PlayerPrefs.SetInt("Lives", value.Lives);
		}
	}

	public static GameMode Mode
	{
		get { return (GameMode)PlayerPrefs.GetInt("mode"); }
		set
		{
			PlayerPrefs.SetInt("mode", (int)value);
			switch (value)
			{
				case GameMode.CLASSIC_OFFLAIN:
					// The Server and CloudRegion initializers write prefs while the object is
					// being built. This preset sets no CloudRegion, so the stored region stays as
					// it was.
					Settings = new GameSettings()
					{
						Server = ServerMode.OFFLAIN,
						MaxPlayers = 6,
						TimerHit = 30f,
						Lives = 1
					};
					break;
				case GameMode.CLASSIC:
					Settings = new GameSettings()
					{
						Server = ServerMode.RANDOM,
						CloudRegion = CloudRegionCode.none,
						MaxPlayers = 3,
						TimerHit = 30f,
						Lives = 1
					};
					break;
				case GameMode.BATTLE:
					Settings = new GameSettings()
					{
						Server = ServerMode.RANDOM,
						CloudRegion = CloudRegionCode.none,
						MaxPlayers = 6,
						TimerHit = 30f,
						Lives = 3
					};
					break;
			}
		}
	}
}
