using System.Linq;
using CatQuest.UI;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootCreatesManagersAndGui()
	{
		Game game = TestGame.Boot();

		Assert.Same(game, Game.instance);
		Assert.NotNull(game.saveManager);
		Assert.NotNull(game.input);
		Assert.True(game.guiSystem.gameObject.activeSelf);
		Assert.NotNull(game.guiSystem.panelSystem);
		Assert.NotNull(game.guiSystem.GetComponentInChildren<InventoryWindow>(true));
		Assert.True(game.worldCamera.enabled);
		Assert.False(game.saveManager.HasSavedGame());
	}
}
