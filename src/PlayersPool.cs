/*
 * Tracks the players of a match and maps Photon player IDs to list positions. GetID uses the
 * room's players sorted by ID while the pool has fewer records than the room, and the records list
 * otherwise. Add keeps records sorted by network ID, so both give the same index. IsAllLoaded
 * compares loaded records with the room or local player count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
	public PlayerData data;

	[ContextMenu("Set Info")]
	void SetInfo()
	{
		data.vehicle.name = gameObject.name;
	}
}

[System.Serializable]
public class InfoPlayer
{
	public string name;
	public int scores;
	public int damage;
	public int networkID;

	public bool IsLoaded;
	public int Lives;
	/// <summary>
	/// Looked up again on each read through the pool singleton.
	/// </summary>
	public int listID
	{
		get
		{
			return PlayersPool.instance.GetID(networkID);
		}
	}
}

public class PlayersPool : MonoBehaviour
{
	public static PlayersPool instance;

	public List<PlayerData> players;

	void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
		else
		{
			if (instance != this)
			{
				// Only the duplicate component is removed, not its GameObject.
				Destroy(this);
			}
		}
	}

	public int GetID(int networkID)
	{
		int id = -2;		// -2 - not exist

		// E.g. room IDs 1, 2 and 5 give ID 5 the index 2. Offline, the room list is never used.
		if (Game.IsOnline && players.Count < PhotonNetwork.playerList.Length)
		{
			List<PhotonPlayer> roomPlayers = new List<PhotonPlayer>();
			roomPlayers.AddRange(PhotonNetwork.playerList);
			roomPlayers = roomPlayers.OrderBy(x => x.ID).ToList();
			foreach (var p in roomPlayers)
			{
				if (p.ID == networkID)
				{
					id = roomPlayers.IndexOf(p);
                }
			}
		}
		else
		{
			foreach (var p in players)
			{
				if (p.player.networkID == networkID)
				{
					id = players.IndexOf(p);
                }
			}
		}
		return id;
    }

	public bool IsPlayerExist(int networkID)
	{
		foreach (var p in players)
		{
			if (p.player.networkID == networkID)
			{
				return true;
			}
		}
		return false;
	}

	public void OnLoaded(int networkID)
	{
		// The record is looked up in players itself: GetID indexes the room list until every
		// player has a record. An unknown networkID gives -1, which throws here.
		int pos = players.FindIndex(x => x.player.networkID == networkID);
		players[pos].player.IsLoaded = true;
	}

	public bool IsAllLoaded
	{
		get
		{
			return players.Count(x => x.player.IsLoaded) == (Game.IsOnline ? PhotonNetwork.room.PlayerCount : GameInit.instance.numberOfPlayers);
		}
	}

	public void Add(PlayerData data)
	{
		players.Add(data);
		// OrderBy is stable, so records with equal IDs keep their insertion order.
		players = players.OrderBy(x => x.player.networkID).ToList();
	}
}
