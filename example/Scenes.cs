// Stands in for the engine's build settings: the scenes the scripts load, by name.
using UnityEngine;

public static class Scenes
{
	public static void registerAll()
	{
		Host.RegisterScene("MainMenuUI", MenuScenes.buildMainMenu);
		Host.RegisterScene("SelectCarUI", MenuScenes.buildSelectCar);
		Host.RegisterScene("SelectLevelUI", MenuScenes.buildSelectLevel);
		Host.RegisterScene("Shop", MenuScenes.buildShop);
		RaceScene.register();
	}
}
