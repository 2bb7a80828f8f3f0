using System.Collections.Generic;
using System.Text.Json;
using AlraVex;
using UnityEngine;

/// <summary>
/// A computer opponent of the opponents' list (the data file Opponents/Opponents).
/// </summary>
public class Opponents
{
	public string Name;
	public int Country;
	public string FacebookId;
	public int UseCount;
	public int HasAvatar;
	public int Gender;
	public int Bundle;
}

public static class OpponentsDBHelper
{
	static List<Opponents> opponents;

	public static string TryToGetFirstName(string name)
	{
		return string.IsNullOrEmpty(name) ? name : name.Split(' ')[0];
	}

	/// <summary>
	/// That many different opponents, picked at random, as players.
	/// </summary>
	public static List<Player> GetRandomOpponents(int count)
	{
		if (opponents == null)
		{
			opponents = JsonSerializer.Deserialize<List<Opponents>>(Resources.Load<TextAsset>("Opponents/Opponents").text, new JsonSerializerOptions { IncludeFields = true });
		}
		List<Opponents> left = new List<Opponents>(opponents);
		List<Player> players = new List<Player>();
		while (players.Count < count)
		{
			Opponents opponent = left[Random.Range(0, left.Count)];
			left.Remove(opponent);
			players.Add(new Player(opponent));
		}
		return players;
	}
}
