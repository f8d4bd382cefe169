/*
 * Writes a save-shaped dictionary with JsonParser.jsonWriter, reads it back with jsonReader and
 * checks the types the loader casts to: whole numbers come back as int or long depending on size,
 * string lists as string[], an empty list as object[], and a list of objects as an array of
 * dictionaries.
 */
using System.Collections.Generic;
using Xunit;

public class JsonParserTests
{
	[Fact]
	public void SaveFileDictionaryRoundTripsWithTheTypesTheLoaderCasts()
	{
		var save = new Dictionary<string, object>
		{
			{ "gold", 1200 },
			{ "share", 5000000000L },
			{ "isVibe", true },
			{ "princess", new List<string> { "p1", "p2" } },
			{ "usedcoupon", new List<string>() },
			{ "arrayItems", new List<UserWeapon> { new UserWeapon("Sword", "w_01", 100, 5, 2, 30, 0) } },
		};

		Dictionary<string, object> back = JsonParser.jsonReader(JsonParser.jsonWriter(save));

		Assert.Equal(1200, (int)back["gold"]);
		Assert.Equal(5000000000L, (long)back["share"]);
		Assert.True((bool)back["isVibe"]);
		Assert.Equal(new[] { "p1", "p2" }, (string[])back["princess"]);
		Assert.Equal("System.Object[]", back["usedcoupon"].ToString());
		// The UserWeapon is written field by field: "w_01" comes back under itemindex, and the
		// sixth constructor argument, 30, comes back under atk.
		var weapon = ((Dictionary<string, object>[])back["arrayItems"])[0];
		Assert.Equal("w_01", weapon["itemindex"]);
		Assert.Equal(30, (int)weapon["atk"]);
	}
}
