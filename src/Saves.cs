/*
 * A missing or empty key gives a new profile; each save rewrites the whole profile under that one
 * key.
 */
using UnityEngine;
using System.Text.Json;

/// <summary>
/// Keeps the player's profile in PlayerPrefs as one JSON string.
/// </summary>
public static class Saves
{
	const string KEY = "profile";
	/// <summary>
	/// Fields are included because SavesProfile keeps its data in public fields; read-only
	/// properties such as currentTowerPoints are not written.
	/// </summary>
	static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, IgnoreReadOnlyProperties = true };

	public static SavesProfile curSaves;

	public static void load()
	{
		string json = PlayerPrefs.GetString(KEY, string.Empty);
		curSaves = json.Length > 0 ? JsonSerializer.Deserialize<SavesProfile>(json, options) : new SavesProfile();
	}

	public static void save()
	{
		PlayerPrefs.SetString(KEY, JsonSerializer.Serialize(curSaves, options));
		PlayerPrefs.Save();
	}
}
