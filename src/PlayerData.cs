/// <summary>
/// A match participant: the player's record and the vehicle they drive.
/// </summary>
[System.Serializable]
public class PlayerData
{
	[System.Serializable]
	public class Vehicle
	{
		public string name;
	}

	public InfoPlayer player = new InfoPlayer();
	public Vehicle vehicle = new Vehicle();
}
