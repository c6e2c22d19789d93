/*
 * Checks the battle terrain HUD. Entering battle mode shows the sandstorm icon after one step.
 * Clicking the icon opens a panel with the effect's name, text and button background, and Escape
 * closes that panel on the next step.
 */
using UnityEngine;
using Xunit;

public class TerrainTests
{
	[Fact]
	public void TheHudNamesTheTerrainAndItsPanelClosesOnCancel()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		ScreenHelper.Instance.Trigger(PanelStates.BattleMode);
		var hud = ScreenHelper.Instance.GetScreen<TerrainEffectHud>("TerrainEffect");
		Engine.Step();
		Assert.Equal("battle_terrain_sandstorm", hud.icon.spriteName);

		UICamera.Notify(hud.icon.gameObject, "OnClick", null);
		Assert.Equal("Sand Storm", hud.nameLabel.text);
		Assert.Equal("Sand blinds everyone: attacks are harder to land.", hud.descriptionLabel.text);
		// A copy of the HUD's referenced effect object reports the same name that the label shows.
		Assert.Equal("Sand Storm", Object.Instantiate(hud.terrainEffect.gameObject).GetComponent<TerrainEffect>().EffectName);
		Assert.True(hud.descriptionContainer.GetComponent<TerrainEffectDescription>().buttonsBG.activeSelf);
		Input.Press(KeyCode.Escape);
		Engine.Step();
		Assert.False(hud.descriptionContainer.activeSelf);
	}
}
