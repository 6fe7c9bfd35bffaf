/*
 * Checks that gold, equipment counts, chapter completion and a glider build with its cockpit
 * survive a restart. The values are written through SaveGameController and flushed with
 * SaveGameData(true), then read from the controller that exists after Restart. An untouched glider
 * slot, 0, keeps its default cockpit.
 */
using System.Collections.Generic;
using Xunit;

public class SaveGameTests : EngineTest
{
	[Fact]
	public void ProgressSurvivesARestart()
	{
		SaveGameController save = SaveGameController.instance;
		save.SaveGoldValue(1234);
		save.AddPartToEquipment("BW.Slipper", 3);
		save.SaveChapterComplete("01Germany", 1);
		Dictionary<GliderSlotGroup, Dictionary<int, string>> build = new Dictionary<GliderSlotGroup, Dictionary<int, string>>();
		build[GliderSlotGroup.FrontLeftWings] = new Dictionary<int, string> { { 0, "BW.Slipper" } };
		save.SaveGliderBuild(1, build, "C.Eagle");
		save.SaveGameData(true);

		Restart();
		SaveGameController loaded = SaveGameController.instance;
		// Restart must yield a different controller instance, so the checks below read what was
		// stored rather than the same object in memory.
		Assert.NotSame(save, loaded);
		Assert.Equal(1234, loaded.GetGoldValue());
		Assert.Equal(3, loaded.GetEquipmentPart("BW.Slipper").Count);
		Assert.True(loaded.GetChapterComplete("01Germany", 1));
		Assert.Equal("C.Eagle", loaded.GetGliderCockpit(1));
		Assert.Equal("BW.Slipper", loaded.GetGliderBuild(1)[GliderSlotGroup.FrontLeftWings][0]);
		Assert.Equal("C.Slipper", loaded.GetGliderCockpit(0));
	}
}
