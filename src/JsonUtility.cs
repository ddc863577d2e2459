// The packets' JSON (de)serializer, on SimpleJson with the game's strategy.
public static class JsonUtility
{
	private static SimpleJson.CustomPocoSerializerStrataty _strategy = new SimpleJson.CustomPocoSerializerStrataty();

	public static string Serialize<T>(T obj)
	{
		return SimpleJson.SimpleJson.SerializeObject(obj, _strategy);
	}

	public static T Deserialize<T>(string json)
	{
		return SimpleJson.SimpleJson.DeserializeObject<T>(json, _strategy);
	}
}
