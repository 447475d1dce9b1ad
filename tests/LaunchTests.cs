/*
 * Checks launch and the data layer on the shipped data: the splash timing, GameData lookups and
 * their failure values, removing a world from SaveData, and XmlTools reads and writes. Unknown
 * worlds, levels, properties and equipment give null, -1 or 0 rather than throwing, and these
 * tests pin which value each gives. The XmlTools tests write their own files under
 * Engine.PersistentDataPath and read each one back through load, deserialize and release.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void SplashLoadsGameDataAndMovesToTheMenuAfterItsPause()
	{
		Engine.LoadScene(Scenes.First);
		// GameData is filled as soon as the first scene loads, before any frame runs.
		Assert.Equal(5, GameData.Instance.GetLevelCount("Earth"));

		// Stopping 0.1 s short of SplashPause, then running 0.2 s more, puts the scene change
		// inside that window, so the menu neither comes early nor lags.
		Engine.RunSeconds(Scenes.SplashPause - 0.1f);
		Assert.Equal(Scenes.First, Application.loadedLevelName);
		Engine.RunSeconds(0.2f);
		Assert.Equal(Scenes.Menu, Application.loadedLevelName);
		// GameData is kept across scene loads.
		Assert.NotNull(GameData.Instance);
	}

	[Fact]
	public void GameDataLookupsOnTheShippedData()
	{
		Engine.LoadScene(Scenes.First);
		GameData data = GameData.Instance;

		Assert.Equal("Level01", data.GetSceneName("Earth", 0));
		// Earth's five levels sit at indices 0 to 4, so index 5 gives null; an unknown world gives
		// a null scene and a level count of -1.
		Assert.Null(data.GetSceneName("Earth", 5));
		Assert.Null(data.GetSceneName("Mars", 0));
		Assert.Equal(-1, data.GetLevelCount("Mars"));

		// Star rating just under the first limit and at each limit of the first level (1500/2500/3500).
		Assert.Equal(0, data.GetStarCount("Earth", 0, 1499));
		Assert.Equal(1, data.GetStarCount("Earth", 0, 1500));
		Assert.Equal(2, data.GetStarCount("Earth", 0, 2500));
		Assert.Equal(3, data.GetStarCount("Earth", 0, 3500));
		// A level index with no data gives -1 stars.
		Assert.Equal(-1, data.GetStarCount("Earth", 9, 3500));

		// Upgrade levels and costs of a weapon property.
		xsd_ct_Equipment cannon = new xsd_ct_Equipment { Id = "Cannon", Property1 = 2, Property2 = 0 };
		Assert.Equal(5, data.GetUpgradeLevelCount(cannon, "WeaponSpeed"));
		Assert.Equal(500, data.GetUpgradeCost(cannon, "WeaponSpeed", 1));
		// Five levels run 0 to 4, so the cost of level 5 is -1.
		Assert.Equal(-1, data.GetUpgradeCost(cannon, "WeaponSpeed", 5));
		Assert.Equal(2, data.GetUpgradeLevel(cannon, "WeaponSpeed"));
		// An unknown property of known equipment reads as level 0, while unknown equipment gives
		// -1 for both level and cost.
		Assert.Equal(0, data.GetUpgradeLevel(cannon, "NoSuchProperty"));
		data.SetUpgradeLevel(cannon, "ProjectileSize", 3);
		Assert.Equal(3, cannon.Property2);

		xsd_ct_Equipment unknown = new xsd_ct_Equipment { Id = "NoSuchThing" };
		Assert.Null(data.GetGarageEntry("NoSuchThing"));
		Assert.Equal(-1, data.GetUpgradeLevel(unknown, "WeaponSpeed"));
		Assert.Equal(-1, data.GetUpgradeCost(unknown, "WeaponSpeed", 1));
	}

	[Fact]
	public void RemovingAWorldFromItsFirstLevelDropsItFromTheSave()
	{
		Engine.LoadScene(Scenes.First);
		SaveData save = SaveData.Instance;

		// AddLevel with 0 and 0 on the Moon's world removes that world, leaving a single world in
		// the save.
		save.AddLevel(save.GetWorld("Moon"), 0, 0);
		Assert.Null(save.GetWorld("Moon"));
		Assert.Single(save.PlayerData.WorldInfo);
	}

	[Fact]
	public void XmlToolsLoadsADocumentAndSavesItBack()
	{
		var reader = XmlTools.LoadFromTextAsset(Scenes.Data("GameData.xml"), null, typeof(xsd_EDF_Data));
		xsd_EDF_Data data = (xsd_EDF_Data)XmlTools.Serializer.Deserialize(reader);
		XmlTools.ReleaseReader();
		// A null asset gives a null reader rather than an exception.
		Assert.Null(XmlTools.LoadFromTextAsset(null, null, typeof(xsd_EDF_Data)));

		Directory.CreateDirectory(Engine.PersistentDataPath);
		string path = Path.Combine(Engine.PersistentDataPath, "copy.xml");
		Assert.True(XmlTools.Save(path, typeof(xsd_EDF_Data), data));

		reader = XmlTools.LoadFromFile(path, false, (string)null, typeof(xsd_EDF_Data));
		xsd_EDF_Data back = (xsd_EDF_Data)XmlTools.Serializer.Deserialize(reader);
		XmlTools.ReleaseReader();
		// The first world's level count and one nested cost stand for the whole document surviving
		// the write and the read.
		Assert.Equal(data.WorldData[0].LevelData.Length, back.WorldData[0].LevelData.Length);
		Assert.Equal(data.Equipment[1].Property[0].Level[1].Cost, back.Equipment[1].Property[0].Level[1].Cost);
	}

	[Fact]
	public void XmlToolsLoadsADocumentCheckedAgainstASchema()
	{
		Directory.CreateDirectory(Engine.PersistentDataPath);
		string dataPath = Path.Combine(Engine.PersistentDataPath, "config.xml");
		string schemaPath = Path.Combine(Engine.PersistentDataPath, "config.xsd");
		// The schema's target namespace matches the data's root, and it accepts any attribute on
		// that root, so validation passes and both values can be read.
		File.WriteAllText(dataPath, "<xsd_EDF_Config xmlns=\"http://www.telvitia.net\" Credits=\"1234\" SelectedWorld=\"Moon\" />");
		File.WriteAllText(schemaPath, "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" targetNamespace=\"http://www.telvitia.net\">"
			+ "<xs:element name=\"xsd_EDF_Config\"><xs:complexType><xs:anyAttribute processContents=\"skip\" /></xs:complexType></xs:element></xs:schema>");
		TextAsset schema = new TextAsset(schemaPath);

		// The same schema goes once to the text-asset loader and once to the file loader with the
		// true flag, and both reads must succeed.
		var reader = XmlTools.LoadFromTextAsset(new TextAsset(dataPath), schema, typeof(xsd_EDF_Config));
		xsd_EDF_Config config = (xsd_EDF_Config)XmlTools.Serializer.Deserialize(reader);
		XmlTools.ReleaseReader();
		Assert.Equal(1234, config.Credits);

		reader = XmlTools.LoadFromFile(dataPath, true, schema, typeof(xsd_EDF_Config));
		config = (xsd_EDF_Config)XmlTools.Serializer.Deserialize(reader);
		XmlTools.ReleaseReader();
		Assert.Equal("Moon", config.SelectedWorld);
	}
}
