using System.Reflection;
using UnityEngine;
using Xunit;

public class TerrainTests
{
	[Fact]
	public void TheHudNamesTheTerrainAndItsPanelClosesOnCancel()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var hud = new GameObject("TerrainHud").AddComponent<TerrainEffectHud>();
		hud.terrainEffect = Object.Instantiate(new GameObject("Sand Storm").AddComponent<TerrainEffect>());
		hud.icon = GameResources.Child<UISprite>(hud.gameObject, "Icon");
		hud.descriptionContainer = new GameObject("Description");
		hud.descriptionContainer.SetActive(false);
		hud.descriptionContainer.transform.SetParent(hud.transform);
		hud.nameLabel = GameResources.Child<UILabel>(hud.descriptionContainer, "Name");
		hud.descriptionLabel = GameResources.Child<UILabel>(hud.descriptionContainer, "Text");
		var panel = hud.descriptionContainer.AddComponent<TerrainEffectDescription>();
		typeof(TerrainEffectDescription).GetField("manager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, hud);
		panel.buttonsBG = GameResources.Child<UISprite>(hud.descriptionContainer, "ButtonsBg").gameObject;
		panel.controllerBG = GameResources.Child<UISprite>(hud.descriptionContainer, "ControllerBg").gameObject;
		Engine.Step();
		Assert.Equal("battle_terrain_sandstorm", hud.icon.spriteName);

		hud.ToggleDescriptionContainer();
		Assert.Equal("Sand Storm", hud.nameLabel.text);
		Assert.Equal("Sand blinds everyone: attacks are harder to land.", hud.descriptionLabel.text);
		Assert.True(panel.buttonsBG.activeSelf);
		Input.Press(KeyCode.Escape);
		Engine.Step();
		Assert.False(hud.descriptionContainer.activeSelf);
	}
}
