/*
 * Checks the data layer without loading a level: the databases loaded from their data files, the
 * stunt slot rules of StuntManager on a bare object, a JSON decode/encode round trip, live
 * settings read from stored JSON, and the SimpleJSerializer writing then reading the same values.
 * The database tests reach their data through singleton Instance properties. The serializer test
 * chains child serializers, so nested values land in one object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVDAFEN.JSON;
using UnityEngine;
using Xunit;

namespace EVDAFEN.Tests
{
	public class DataTests : World
	{
		[Fact]
		public void DatabasesLoadFromTheirDataFiles()
		{
			ClothesDatabase clothes = ScriptableDatabase<ClothesDatabase>.Instance;
			Assert.NotEmpty(clothes.AllShirts);
			Assert.All(clothes.AllPants, c => Assert.Equal(ClothesDatabase.ClothingSlot.Pants, c.Slot));
			Assert.NotEmpty(clothes.AllSkins);

			StuntDatabase stunts = ScriptableDatabase<StuntDatabase>.Instance;
			StuntDatabaseExtras extras = BrandingManifest<IcyTowerBranding>.Instance.ExtraStunts;
			// AllStunts merges the base stunts with the branding's extra stunts. Each extra entry
			// sits at its own Position index in the merged array.
			Assert.Equal(stunts.Stunts.Length + extras.Entries.Length, stunts.AllStunts.Length);
			Assert.Same(extras.Entries[0].Stunt, stunts.AllStunts[extras.Entries[0].Position]);
			Assert.Same(stunts.Stunts[0], stunts.FindStunt(stunts.Stunts[0].Id));

			TowerUpgradeDatabase upgrades = ScriptableDatabase<TowerUpgradeDatabase>.Instance;
			// The start-floor upgrade gives floor 0 at level 0 and floor 50 once the active
			// profile's level is set to 2. The data follows the profile's current level.
			Assert.Equal(0, upgrades.GetUpgradeData<IncreasedStartFloorUpgradeData>().StartFloor);
			PlayerProfileRegistry.Instance.ActiveProfile.UpgradeInventory.SetLevel(Upgrades.IncreasedStartFloor, 2);
			Assert.Equal(50, upgrades.GetUpgradeData<IncreasedStartFloorUpgradeData>().StartFloor);
			// A type with no upgrade data throws IndexOutOfRangeException rather than returning
			// null.
			Assert.Throws<IndexOutOfRangeException>(() => upgrades.GetUpgradeData<string>());
		}

		[Fact]
		public void StuntManagerFillsItsSlotsByItsRules()
		{
			// A bare "Game" object with a StuntManager and a GameContext. One 1/60-second step
			// lets the manager fill its slots.
			GameObject game = new GameObject("Game");
			StuntManager manager = game.AddComponent<StuntManager>();
			manager.GameContext = game.AddComponent<GameContext>();
			Host.Step(1f / 60f);

			// Before the first completed stunt there is one slot: the first eligible stunt.
			Stunt first = manager.ActiveStunts.Single();
			Assert.Same(ScriptableDatabase<StuntDatabase>.Instance.AllStunts[0].Id, first.Id);

			// The stunt is completed both on the object and in the profile's progress before
			// RemoveCompletedStunts refills the slots.
			first.ForceComplete();
			PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.CompleteStunt(first.Id, true);
			manager.RemoveCompletedStunts();

			List<Stunt> active = manager.ActiveStunts.ToList();
			Assert.Equal(3, active.Count);
			Assert.DoesNotContain(active, s => s.Id == first.Id);
			// Three slots, none being the completed stunt, each in a different category, and one
			// of the Accumulate category.
			Assert.Equal(3, active.Select(s => s.Category).Distinct().Count());
			Assert.Contains(active, s => s.Category == Stunt.StuntCategory.Accumulate);
			// Assert.Equal on sequences also checks order, so the profile stores the active ids in
			// slot order.
			Assert.Equal(active.Select(s => s.Id), PlayerProfileRegistry.Instance.ActiveProfile.StuntsProgress.ActiveStuntIds);
		}

		[Fact]
		public void JsonDecodesAndEncodesRoundTrip()
		{
			// The text covers numbers with a fraction and a sign, true, false, null, a nested
			// object, the escaped quote, backslash and newline, a raw non-ASCII letter, and an
			// empty string.
			string text = "{\"a\":[1,2.5,-300,true,false,null],\"b\":{\"c\":\"x\\\"y\\\\z\\né\"},\"d\":\"\"}";
			JValue json = JValue.Decode(text);
			Assert.True(json.IsObject);
			Assert.Equal("x\"y\\z\né", (string)json["b"]["c"]);
			Assert.Equal("é", (string)JValue.Decode("\"\\u00e9\""));
			// Indexing a missing key, and then a key under it, gives a null value instead of
			// throwing.
			Assert.True(json["missing"]["deeper"].IsNull);
			// The compact encoding reproduces the input byte for byte, and the readable form
			// decodes back to the same value.
			Assert.Equal(text, json.Encode());
			Assert.Equal(text, JValue.Decode(json.Encode(JValue.EncodeMode.Readable)).Encode());
			// Truncated input decodes to a null value rather than throwing.
			Assert.True(JValue.Decode("{\"a\":").IsNull);
		}

		[Fact]
		public void LiveSettingsReadTheirStoredJsonThroughTheSerializer()
		{
			// The stored settings carry the current time and build version, alongside one value
			// for each property checked below.
			JValue stored = JValue.Decode("{\"_lastUpdated\":" + (int)DateTime.Now.ToUnixTime() + ",\"_lastInstalledVersion\":\"" + BuildVersion.Version.ToString(true)
				+ "\",\"callhome_freq\":7,\"moregames\":true,\"moregames_url\":\"http://games.example\",\"kickback_timer\":2.5"
				+ ",\"shop_prices\":{\"hat.Crown\":99},\"ads_pa\":{\"first\":2,\"interval\":3},\"install_reward\":{\"coins\":500,\"items\":[\"hat:Crown\"]}}");
			uFuga.Storage.persistent.Set("liveSettings", stored.Encode());
			bool loaded = false;
			LiveSettingsManager.Instance.Preload(() => loaded = true);

			// Checked straight after Preload with no host run, so the callback ran before Preload
			// returned.
			Assert.True(loaded);
			LiveSettingsManager settings = LiveSettingsManager.Instance;
			Assert.True(settings.ShowMoreGamesButton);
			Assert.Equal("http://games.example", settings.MoreGamesURL);
			Assert.Equal(2.5f, settings.KickbackTimer);
			// The "ads_pa" object's interval is read into Interstitials_PlayAgain.Interval.
			Assert.Equal(3, settings.Interstitials_PlayAgain.Interval);
			Assert.Equal(500, settings.InstallReward.Coins);
			Assert.Equal(new List<string> { "hat:Crown" }, settings.InstallReward.Items);
		}

		[Fact]
		public void TheSerializerWritesWhatItReadsBack()
		{
			int coins = 5;
			List<string> items = new List<string> { "booster:Kickback" };
			Dictionary<string, int> prices = new Dictionary<string, int> { { "hat.Crown", 40 } };
			DateTime when = new DateTime(2020, 5, 6, 7, 8, 9, DateTimeKind.Utc);
			SimpleJSerializer writer = new SimpleJSerializer(JValue.EmptyObject, SimpleJSerializer.SerializationMode.SerializeToJSON);
			// GetChildSerializer("reward") returns a serializer for a nested object. The coins,
			// items and when values chained after it are written inside "reward", not at the top
			// level.
			writer.Serialize("prices", ref prices).GetChildSerializer("reward").Serialize("coins", ref coins).Serialize("items", ref items).Serialize("when", ref when);

			int readCoins = 0;
			List<string> readItems = null;
			Dictionary<string, int> readPrices = null;
			DateTime readWhen = DateTime.MinValue;
			// The reader works on the encoded text decoded again, so every value passes through
			// its JSON string form.
			SimpleJSerializer reader = new SimpleJSerializer(JValue.Decode(writer.Object.Encode()), SimpleJSerializer.SerializationMode.SerializeFromJSON);
			reader.Serialize("prices", ref readPrices).GetChildSerializer("reward").Serialize("coins", ref readCoins).Serialize("items", ref readItems).Serialize("when", ref readWhen);

			Assert.Equal(5, readCoins);
			Assert.Equal(items, readItems);
			Assert.Equal(40, readPrices["hat.Crown"]);
			// The read time is converted to UTC before being compared with the UTC original.
			Assert.Equal(when, readWhen.ToUniversalTime());
		}
	}
}
