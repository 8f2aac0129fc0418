/*
 * Tests the client's network core against a throwaway HTTP server on loopback, checking how it
 * handles a failing server and a reply it cannot read. Each test starts with a reset engine and a
 * fresh temporary data folder. It points the session at the local server's URL, builds Auth,
 * RpcSystem and Time through the core, then runs engine frames until the expected error or request
 * appears. Dispose removes the core and resets the engine again, because Engine and Core are used
 * statically. For the same reason, parallel runs are turned off for the whole assembly.
 */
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
/// The client's network core against a server on a free loopback port that answers as each test
/// sets.
/// </summary>
public class NetworkTests : IDisposable
{
    /// <summary>
    /// Core.BuildUp in StartCore fills these fields.
    /// </summary>
    private class Parts
    {
        [Dependency] public Auth auth;
        [Dependency] public RpcSystem system;
        [Dependency] public Discord.Time time;
    }

    public NetworkTests()
    {
        Engine.Reset();
        // The name includes a new GUID, so no two tests share a data folder.
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    }

    public void Dispose()
    {
        Core.RemoveCore();
        Engine.Reset();
    }

    private static Parts StartCore(string url)
    {
        // Registers the URL first, then builds the parts; each test calls this once.
        Player.Session.RegisterNetworkConfig(url);
        Parts parts = new Parts();
        Core.BuildUp(parts);
        return parts;
    }

    private static void RunUntil(Func<bool> done)
    {
        // Stops after 600 frames instead of hanging, and the test's asserts then judge whatever
        // state was reached.
        for (int i = 0; i < 600 && !done(); i++)
        {
            Engine.RunFrame();
        }
    }

    /// <summary>
    /// A server on a free loopback port answering every request with the status, body and
    /// Set-Cookie given; it keeps each request's Cookie header.
    /// </summary>
    private static HttpListener Serve(int status, string body, string setCookie, List<string> cookies, out string url)
    {
        // Binding to port 0 makes the system choose a free port, which is read and then released
        // so HttpListener can use it.
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/rpc/";
        probe.Stop();
        HttpListener server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        // A background thread, so the test process can exit while this thread is blocked in
        // GetContext.
        new Thread(() =>
        {
            while (server.IsListening)
            {
                try
                {
                    HttpListenerContext context = server.GetContext();
                    // The list is shared with the test thread, which reads it while waiting.
                    lock (cookies)
                    {
                        // Stores null when a request has no Cookie header.
                        cookies.Add(context.Request.Headers["Cookie"]);
                    }
                    context.Response.StatusCode = status;
                    if (setCookie != null)
                    {
                        context.Response.Headers.Add("Set-Cookie", setCookie);
                    }
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(body);
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // GetContext throws once the listener is stopped, and any exception here ends
                    // the loop.
                    return;
                }
            }
        }) { IsBackground = true }.Start();
        return server;
    }

    [Fact]
    public void AServerAnsweringNon200IsReportedAsServerInternalError()
    {
        string url;
        // An empty body with status 500 gives the client nothing to parse.
        HttpListener failing = Serve(500, string.Empty, null, new List<string>(), out url);

        Parts parts = StartCore(url);
        List<string> errors = new List<string>();
        parts.system.onRpcError += error => errors.Add(error.errorName);

        parts.auth.Login("device-token");
        RunUntil(() => errors.Count > 0);
        failing.Stop();

        Assert.Contains(RPCError.ServerInternalError, errors);
        // After a failed login, UserId is still the empty string.
        Assert.Equal(string.Empty, parts.auth.UserId);
    }

    /// <summary>
    /// On a device east of UTC, a reply whose server time cannot be read is reported and leaves
    /// the clock on the device's UTC time; the session cookie it sets, with no attributes, goes
    /// back whole.
    /// </summary>
    [Fact]
    public void AReplyWithUnreadableArgumentsIsReportedAndItsCookieSentBack()
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        // Tokyo is UTC+9, so treating local time as UTC would put ServerNow about 540 minutes off.
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        // Clears the cached zone data, so the new TZ value takes effect in this process.
        TimeZoneInfo.ClearCachedData();
        try
        {
            string url;
            List<string> cookies = new List<string>();
            // A time.setServerTime call whose serverTime is not a date, together with a bare
            // session cookie.
            HttpListener server = Serve(200, "[[\"time\",\"setServerTime\",{\"serverTime\":\"soon\"}]]", "session=s42", cookies, out url);
            Parts parts = StartCore(url);
            List<string> errors = new List<string>();
            parts.system.onRpcError += error => errors.Add(error.errorName);

            parts.auth.Login("device-token");
            RunUntil(() => errors.Count > 0);
            // The second login is the request that should carry the cookie back, so its Cookie
            // header is cookies[1].
            parts.auth.Login("device-token");
            RunUntil(() => cookies.Count > 1);
            server.Stop();

            Assert.NotEmpty(errors);
            // ServerNow must be within five minutes of device UTC either way.
            Assert.InRange((parts.time.ServerNow - DateTime.UtcNow).TotalMinutes, -5, 5);
            Assert.Equal("session=s42", cookies[1]);
        }
        finally
        {
            // Runs even when an assert fails, so later tests see the original zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
