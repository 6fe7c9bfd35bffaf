// The scenes and prefabs of the game as the host holds them (the engine's scene and prefab files are not kept here).
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			Engine.RegisterScene("Loading", Loading);
			Engine.DefinePrefab("DialogWindow", DialogWindow);
			Engine.RegisterScene("MainMenu", MainMenu);
			Engine.RegisterScene("Geolocation", Geolocation);
			Engine.RegisterScene("QRCodeReader", QRCodeReader);
			Engine.RegisterScene("SelfieZone", SelfieZone);
			foreach (string country in MenuCountries)
				Engine.RegisterScene(country, () => Level(country));
			Engine.DefinePrefab("Host/Trolley", Trolley);
			Engine.DefinePrefab("Host/PhotoStudio", PhotoStudio);
			Engine.DefinePrefab("Host/PartButton", PartButton);
			Engine.DefinePrefab("Host/ShopItem", ShopItem);
			Engine.DefinePrefab("Host/ListSelector", ListSelector);
			Engine.DefinePrefab("Host/RankItem", RankItem);
			Engine.DefinePrefab("Host/GachaCanvas", GachaCanvas);
			ResourcePrefabs();
			LevelPrefabs();
		}
	}
}
