/*
 * These tests run against a local TimeServer that each test instance owns. The constructor points
 * the static ServerTimeChecker host, port and connectivity URL at that server, so every time
 * reader under test queries it. Tests move the server clock with Offset, or stop the server with
 * Dispose to cut it off. Frame-driven components advance through Runner. The save tests use
 * SaveData with BinarySave and SerializeHelper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using WelbeVel.IO;
using WelbeVel.Serialize;
using WelbeVel.TimeTools;
using WelbeVel.Tools;
using Xunit;

public class TimeTests : EngineTest
{
    readonly TimeServer server = new TimeServer();

    public TimeTests()
    {
        ServerTimeChecker.HostName = "127.0.0.1";
        ServerTimeChecker.Port = server.DaytimePort;
        ServerTimeChecker.ConnectivityUrl = server.PageUrl;
    }

    [Serializable]
    public class SaveData : CloneBaseObject
    {
        public int Gold;
        public List<string> Tanks = new List<string>();
    }

    /// <summary>
    /// The callback writes into a local, and the method reads that local only after the checker is
    /// disposed. If the callback has not fired by then, the result is default: DateTime.MinValue
    /// and false.
    /// </summary>
    static (DateTime time, bool success) AskServer()
    {
        (DateTime, bool) answer = default;
        using (var checker = new ServerTimeChecker())
            checker.GetServerTime((time, success) => answer = (time, success));
        return answer;
    }

    [Fact]
    public void ServerTimeCheckerReadsTheLocalTimeServer()
    {
        var (time, success) = AskServer();
        Assert.True(success);
        // Allows two seconds either side of the device clock.
        Assert.InRange((DateTime.UtcNow - time).TotalSeconds, -2, 2);

        // The server is stopped here, and Dispose at the end of the class stops it again, so
        // repeated Dispose calls must be tolerated.
        server.Dispose();
        Assert.False(AskServer().success);
    }

    /// <summary>
    /// With -3, the server is three days behind, which puts the device three days ahead, and that
    /// must be flagged as tampered.
    /// </summary>
    [Theory]
    [InlineData(0, false)]
    [InlineData(-3, true)]
    public void DeviceClockDaysAheadOfTheServerIsFlaggedAsTampered(int serverDays, bool tampered)
    {
        server.Offset = TimeSpan.FromDays(serverDays);
        ServerTimeResult result = null;
        new ServerTimeUtility().GetServerTime(r => result = r);
        Assert.True(result.ServerTimeSuccesState);
        Assert.Equal(tampered, result.TamperedWithTime);
    }

    [Fact]
    public void ProtectedTimeFollowsTheServerAndSurvivesARestart()
    {
        server.Offset = TimeSpan.FromDays(3);
        // The asserts that follow expect the offset to be in effect as soon as the component is
        // added.
        new GameObject("Time").AddComponent<ProtectedTime>();
        Assert.InRange((ProtectedTime.GetUTCTime() - DateTime.UtcNow).TotalDays, 2.99, 3.01);
        Assert.True(ProtectedTime.IsTimeValid());

        Runner.RunSeconds(5);
        Assert.InRange((ProtectedTime.GetUTCTime() - DateTime.UtcNow).TotalDays, 2.99, 3.01);

        // The server is gone on this second start, yet the test expects the play time (5) and the
        // three-day offset from the first run to carry over.
        Runner.Reset();
        server.Dispose();
        new GameObject("Time").AddComponent<ProtectedTime>();
        Assert.True(ProtectedTime.IsTimeValid());
        Assert.Equal(5, ProtectedTime.GetPlayTime());
        Assert.InRange((ProtectedTime.GetUTCTime() - DateTime.UtcNow).TotalDays, 2.99, 3.01);
    }

    [Fact]
    public void ProtectedTimeFirstSyncAcrossMidnightIsNotADayOff()
    {
        // Three days on, the server reads a minute past or before the midnight nearest the device's time of day.
        TimeSpan time = DateTime.UtcNow.TimeOfDay;
        // At 15:00 the first branch gives an offset of 3d + 1d + 1m - 15h, so the server reads
        // 00:01 four days on. At 09:00 the second branch gives 3d - 9h - 1m, so it reads 23:59 two
        // days on. In both cases the expected result is still three days.
        server.Offset = TimeSpan.FromDays(3) + (time.TotalHours >= 12 ? TimeSpan.FromDays(1) + TimeSpan.FromMinutes(1) - time : -time - TimeSpan.FromMinutes(1));
        new GameObject("Time").AddComponent<ProtectedTime>();
        Assert.InRange((ProtectedTime.GetUTCTime() - DateTime.UtcNow).TotalDays, 2.99, 3.01);
    }

    [Fact]
    public void ServerTimeToolReportsTheDaysPassedAndRechecks()
    {
        // A stored time two days and one minute ago should report DaysPassed of 2.
        SecurePlayerPrefs.SetString("Local_Time", DateTime.UtcNow.AddDays(-2).AddMinutes(-1).ToString());
        var results = new List<HourCheckResult>();
        // The static hook is cleared in finally so later tests receive no results.
        TimeEvents.OnCheckResult = results.Add;
        try
        {
            new GameObject("ServerTime").AddComponent<ServerTimeTool>();
            Runner.Step();
            Assert.Single(results);
            Assert.Equal(2, results[0].DaysPassed);
            Assert.True(results[0].TimeSuccesfullChecked);

            // With one-second frames, 605 seconds must produce exactly one more check.
            Runner.FrameTime = 1f;
            Runner.RunSeconds(10 * 60 + 5);
            Assert.Equal(2, results.Count);
            Assert.Equal(0, results[1].DaysPassed);
        }
        finally
        {
            TimeEvents.OnCheckResult = null;
        }
    }

    [Fact]
    public void BinarySaveWritesAndReadsBackOnItsWorker()
    {
        var save = new BinarySave<SaveData>("save.bin");
        bool saved = false;
        SaveData loaded = null;
        save.OnSaved = () => saved = true;
        save.OnLoaded = d => loaded = d;

        save.Save(new SaveData { Gold = 25, Tanks = { "Tiger" } });
        save.Load();
        var deadline = DateTime.UtcNow.AddSeconds(10);
        // Update is called on this thread while polling every 20 ms. The poll stops after ten
        // seconds, which leaves loaded null.
        while (loaded == null && DateTime.UtcNow < deadline)
        {
            System.Threading.Thread.Sleep(20);
            save.Update();
        }

        Assert.True(saved);
        Assert.Equal(25, loaded.Gold);
        Assert.Equal(new[] { "Tiger" }, loaded.Tanks);
    }

    [Fact]
    public void BinarySaveCalledTwiceInARowWritesTheNewestData()
    {
        var save = new BinarySave<SaveData>("save.bin");
        SaveData loaded = null;
        save.OnLoaded = d => loaded = d;

        save.Save(new SaveData { Gold = 25 });
        // The second Save must win: the load reads Gold 40, not 25.
        save.Save(new SaveData { Gold = 40 });
        save.Load();
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (loaded == null && DateTime.UtcNow < deadline)
        {
            System.Threading.Thread.Sleep(20);
            save.Update();
        }

        Assert.Equal(40, loaded.Gold);
    }

    [Fact]
    public void SerializersRoundTripASavedObject()
    {
        var data = new SaveData { Gold = 7, Tanks = { "A", "B" } };

        // Clone must copy deeply: adding to the copy's list leaves the original at two entries.
        var copy = (SaveData)data.Clone();
        copy.Tanks.Add("C");
        Assert.Equal(2, data.Tanks.Count);

        Assert.Equal(7, SerializeHelper.ByteArrayToObject<SaveData>(SerializeHelper.ObjectToByteArray(data)).Gold);
        Assert.Equal(new[] { "A", "B" }, data.XmlSerializeToString().XmlDeserializeFromString<SaveData>().Tanks);
        // Bytes that cannot be read back yield null instead of an exception.
        Assert.Null(SerializeHelper.ByteArrayToObject<SaveData>(new byte[] { 1, 2, 3 }));
    }

    public override void Dispose()
    {
        server.Dispose();
        base.Dispose();
    }
}
