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
/// The client's network core against a server on a free loopback port that answers non-200.
/// </summary>
public class NetworkTests : IDisposable
{
    private class Parts
    {
        [Dependency] public Auth auth;
        [Dependency] public RpcSystem system;
    }

    public NetworkTests()
    {
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        Core.RemoveCore();
        Engine.Reset();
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
}
