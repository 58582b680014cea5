/*
 * Starts the game from a written save and from none, checking the main screen, the loaded ships,
 * the save file written on quit and the guide a new player sees.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void SavedGameStartsToMainScreen()
    {
        // Start returns the save's folder, where quit writes player.json.
        string folder = Game.Start(Game.Save(money: 12345, gem: 77, dhb: 3, level: 2, ships: new[] { "2:0", "1:1", "1:2:racing" }));
        Game.NoErrors();
        string screen = Game.Do("show");
        Assert.DoesNotContain("LoadingView", screen);
        Assert.Contains("MoneyText \"12.34K\"", screen);
        Assert.Contains("GemText \"77\"", screen);
        Assert.Contains("levelText \"2\"", screen);
        // Empty slots are null, so only the three saved ships count.
        Assert.Equal(3, Game.Player.CarMgr.AllCars.Length - System.Array.FindAll(Game.Player.CarMgr.AllCars, c => c == null).Length);
        Assert.Single(Game.Player.GetRacingCars());
        Game.Do("quit");
        Assert.True(File.Exists(Path.Combine(folder, "player.json")));
    }

    [Fact]
    public void EmptySaveStartsTheGuide()
    {
        Game.Start();
        Assert.Contains("Prologue", Game.Do("show TopCanvas"));
    }
}
