/*
 * Checks the cursor tooltip. A show request stays hidden at 0.4 seconds and appears by 0.6
 * seconds, sized to its text. A hide request takes effect at once, and no tip appears while
 * MasterManager has tooltips turned off.
 */
using UnityEngine;
using Xunit;

public class ToolTipTests
{
	[Fact]
	public void TheHintShowsAfterItsDelaySizedToItsText()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		var tip = KoPP.MouseCursor.Instance.toolTip;
		ToolTip.ShowToolTip("Sword", "Sharp edge");
		Engine.Advance(0.4f);
		Assert.False(tip._bg.gameObject.activeSelf);
		Engine.Advance(0.2f);
		Assert.True(tip._bg.gameObject.activeSelf);
		// Ten characters 8 wide below a title row: text 81 by 32, padded by 8 on each side.
		Assert.Equal(97, tip._bg.width);
		Assert.Equal(48, tip._bg.height);
		ToolTip.HideToolTip();
		Assert.False(tip._bg.gameObject.activeSelf);
	}

	[Fact]
	public void NoHintWhenHintsAreOff()
	{
		TestScene.NewDataFolder();
		TestScene.Start();
		MasterManager.Instance.showToolTips = false;
		ToolTip.ShowToolTip("Sword", "Sharp edge");
		// A full second is well past the delay, so the tip would have shown if hints were on.
		Engine.Advance(1f);
		Assert.False(KoPP.MouseCursor.Instance.toolTip._bg.gameObject.activeSelf);
	}
}
