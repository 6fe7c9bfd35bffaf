/*
 * Checks the launch path: the loading scene plays and hands over to the main menu, sooner when
 * skipped. An unreadable save file brings up a dialog whose action button opens a link, and the
 * file is then replaced by a new save.
 */
using System.IO;
using Xunit;

public class StartTests : EngineTest
{
	[Fact]
	public void LoadingPlaysTheIntroAndOpensTheMainMenu()
	{
		StartHost();
		Assert.Contains("scene: Loading", Do("run 3", "scene"));
		string menu = Do("run 15", "scene", "show MainMenuCanvas/TopBar");
		Assert.Contains("scene: MainMenu", menu);
		Assert.Contains("EnergyText \"16/16\"", menu);
		Assert.Contains("Analytics: screen MainMenu", output.ToString());
		Assert.Contains("SoundManager", Do("show"));
		AssertNoErrors();
	}

	[Fact]
	public void SkippingTheIntroOpensTheMenuSooner()
	{
		StartHost();
		Assert.Contains("scene: MainMenu", Do("run 1", "click LoadingCanvas/SkipButton", "run 2", "scene"));
		AssertNoErrors();
	}

	[Fact]
	public void ACorruptedSaveOffersSupportAndStartsOver()
	{
		Directory.CreateDirectory(dataPath);
		// Sixteen bytes that the loader cannot read as a save.
		File.WriteAllBytes(Path.Combine(dataPath, "gameData.dat"), new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16 });
		StartHost();
		string dialog = Do("run 2", "show DialogWindow(Clone)");
		Assert.Contains("ActionButton", dialog);
		Assert.Contains("OpenURL", Do("click DialogWindow(Clone)/Panel/ActionButton"));
		Assert.Contains("scene: MainMenu", Do("click DialogWindow(Clone)/Panel/OkButton", "run 12", "scene"));
		// The file no longer has the 16 bytes written above, so the game wrote a new save over it.
		Assert.False(File.ReadAllBytes(Path.Combine(dataPath, "gameData.dat")).Length == 16);
	}
}
