/*
 * Tests how Profiles keeps profiles: each one in its own name.dat in DataDir and the list of names
 * in common.dat, with Restart, or Quit followed by StartGame, standing for a new run. Taken names,
 * unknown names and missing or damaged files are refused without changing the current profile.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using game;
using UnityEngine;
using Xunit;

public class ProfileTests : GameTest
{
    string FileOf(string name) => Path.Combine(DataDir, name + ".dat");

    [Fact]
    public void ProfilesAndCommonDataPersistFromOneRunToTheNext()
    {
        StartGame();
        Assert.False(Profiles.IsProfileLoaded);
        Assert.True(Profiles.CreateProfile("Ann"));
        Profiles.SetFlag("intro");
        Assert.True(Profiles.CreateProfile("Bob"));
        Assert.True(File.Exists(FileOf("Ann")) && File.Exists(Path.Combine(DataDir, "common.dat")));

        // After a restart the last profile created, Bob, is current; Ann's flag lives only in her
        // file and comes back when she is loaded.
        Restart();
        Assert.Equal(new[] { "Ann", "Bob" }, Profiles.CommonGameData.ProfileNames);
        Assert.Equal("Bob", Profiles.CurrentProfileName);
        Assert.False(Profiles.HasFlag("intro"));
        Assert.True(Profiles.CheckProfile("Ann"));
        Assert.Equal(READ_PROFILE_RESULT.READ_SUCCESS, Profiles.LoadProfile("Ann"));
        Assert.True(Profiles.HasFlag("intro"));
    }

    [Fact]
    public void ANameTakenOrUnknownIsRefused()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        Assert.False(Profiles.CreateProfile("Ann"));
        Assert.Single(Profiles.CommonGameData.ProfileNames);
        Assert.False(Profiles.CheckProfile("Zed"));
        Assert.Equal(READ_PROFILE_RESULT.HASH_NOT_FOUND, Profiles.LoadProfile("Zed"));
        Assert.Equal("Ann", Profiles.CurrentProfileName);
    }

    [Fact]
    public void AMissingOrDamagedFileIsRefused()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        Profiles.CreateProfile("Bob");
        File.Delete(FileOf("Ann"));
        Assert.False(Profiles.CheckProfile("Ann"));
        Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, Profiles.LoadProfile("Ann"));

        Profiles.CreateProfile("Cid");
        // Content that is not a profile loads as FILE_NOT_FOUND, and the current profile stays
        // Cid, the last one created.
        File.WriteAllText(FileOf("Bob"), "not a profile");
        Assert.False(Profiles.CheckProfile("Bob"));
        Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, Profiles.LoadProfile("Bob"));
        Assert.Equal("Cid", Profiles.CurrentProfileName);

        File.WriteAllText(FileOf("Cid"), "not a profile");
        Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, Profiles.LoadProfile("Cid"));
        // The current profile can still be saved after its own file has failed to load.
        Assert.True(Profiles.SaveCurrentProfile());

        // A valid BinaryFormatter stream of the wrong type is refused as well, and the log names
        // the type it found.
        using (var file = File.Create(FileOf("Bob")))
        {
            new BinaryFormatter().Serialize(file, new List<int>());
        }
        Assert.Equal(READ_PROFILE_RESULT.FILE_NOT_FOUND, Profiles.LoadProfile("Bob"));
        Assert.Contains(EngineHost.Log, line => line.Contains("'System.Collections.Generic.List`1[[System.Int32") && line.Contains("is not a part of a profile"));

        EngineHost.Quit();
        // A damaged common.dat starts the game with no names, and new profiles can still be
        // created.
        File.WriteAllText(Path.Combine(DataDir, "common.dat"), "not common data");
        StartGame();
        Assert.Empty(Profiles.CommonGameData.ProfileNames);
        Assert.True(Profiles.CreateProfile("Dan"));
    }

    [Fact]
    public void DeleteProfileRemovesItsNameAndFileAndUnloadsIt()
    {
        StartGame();
        Profiles.CreateProfile("Ann");
        // An unknown name is ignored, and deleting the loaded profile also unloads it.
        Profiles.DeleteProfile("Zed");
        Profiles.DeleteProfile("Ann");
        Assert.False(Profiles.IsProfileLoaded);
        Assert.False(File.Exists(FileOf("Ann")));
        Restart();
        Assert.Empty(Profiles.CommonGameData.ProfileNames);
        Assert.False(Profiles.IsProfileLoaded);
    }
}
