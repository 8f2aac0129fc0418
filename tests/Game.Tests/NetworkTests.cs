using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using Discord;
using UnityDI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The client's network core against the game server stand-in on a free loopback port.
/// </summary>
public class NetworkTests : IDisposable
{
    private class Parts
    {
        [Dependency] public Core core;
        [Dependency] public Auth auth;
        [Dependency] public Discord.Time time;
        [Dependency] public RpcSystem system;
        [Dependency] public Storage storage;
    }

    private readonly GameServer.Server server = new GameServer.Server();

    public NetworkTests()
    {
        server.Start();
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        Core.RemoveCore();
        Engine.Reset();
        server.Dispose();
    }

    private static Parts StartCore(string url)
    {
        Player.Session.RegisterNetworkConfig(url);
        Parts parts = new Parts();
        Core.BuildUp(parts);
        return parts;
    }

    private static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 600 && !done(); i++)
        {
            Engine.RunFrame();
        }
    }

    [Fact]
    public void LoginReachesSetUserIdAndTheCoreGetsReady()
    {
        Parts parts = StartCore(server.Url);
        bool ready = false;
        parts.core.onReady += () => ready = true;

        parts.auth.Login("device-token");
        RunUntil(() => ready);

        Assert.True(ready);
        Assert.StartsWith("user_", parts.auth.UserId);
    }

    [Fact]
    public void ServerTimeReachesTimestampCustom()
    {
        Parts parts = StartCore(server.Url);
        Assert.Equal(-1, parts.time.TimestampCustom);

        RunUntil(() => parts.time.TimestampCustom != -1);

        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Assert.InRange(parts.time.TimestampCustom, now - 60, now + 60);
    }

    [Fact]
    public void AServerAnsweringNon200IsReportedAsServerInternalError()
    {
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/fail/";
        probe.Stop();
        HttpListener failing = new HttpListener();
        failing.Prefixes.Add(url);
        failing.Start();
        new Thread(() =>
        {
            while (failing.IsListening)
            {
                try
                {
                    HttpListenerContext context = failing.GetContext();
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
                catch (Exception)
                {
                    return;
                }
            }
        }) { IsBackground = true }.Start();

        Parts parts = StartCore(url);
        List<string> errors = new List<string>();
        parts.system.onRrcError += error => errors.Add(error.errorName);

        parts.auth.Login("device-token");
        RunUntil(() => errors.Count > 0);
        failing.Stop();

        Assert.Contains(RPCError.ServerInternalError, errors);
        Assert.Equal(string.Empty, parts.auth.UserId);
    }

    public class Saved
    {
        public string name;
        public int height;
    }

    [Fact]
    public void StorageSavesAndLoadsThroughStorageDb()
    {
        Parts parts = StartCore(server.Url);
        parts.storage.Save("profile", new Saved { name = "ball", height = 42 });
        Engine.RunFrames(2);

        Core.RemoveCore();
        Engine.RunFrame();
        Parts again = StartCore(server.Url);
        Saved loaded = again.storage.Load<Saved>("profile");

        Assert.NotSame(parts.storage, again.storage);
        Assert.Equal("ball", loaded.name);
        Assert.Equal(42, loaded.height);
    }
}
