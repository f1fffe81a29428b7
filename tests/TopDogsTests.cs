/*
 * Checks the TopDogs screen against a local HighscoresServer fed 13 scores, from dog1 with 10 up
 * to dog13 with 130, that the program reaches through HIGHSCORES_URL. The first page lists the ten
 * best, dog13 to dog4, and page 2 holds the last three, dog3 to dog1, with empty rows after them.
 * Each page change is given two frames to load before show.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Cynevik.Tests
{
    public class TopDogsTests
    {
        [Fact]
        public void TopDogsPagesThroughTheServersScores()
        {
            var data = Path.Combine(Game.dataPath, "scores.json");
            Directory.CreateDirectory(Game.dataPath);
            File.WriteAllText(data, "[" + string.Join(",", Enumerable.Range(1, 13).Select(i => "{\"name\":\"dog" + i + "\",\"score\":" + i * 10 + "}")) + "]");
            // A listener on port 0 gets a free port from the system and is stopped at once, so the
            // server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = HighscoresServer.Start(url + "/", data);
            Environment.SetEnvironmentVariable("HIGHSCORES_URL", url);
            try
            {
                var game = new Game();
                var shown = game.Run("click TopDogs", "frames 2", "show");
                Assert.Contains("PageCounter: text \"1 / 5\"", shown);
                Assert.Contains("Name1: text \"dog13\"\nScore1: text \"130\"", shown);
                Assert.Contains("Name10: text \"dog4\"", shown);

                // Previous on page 1 stays there, so the following Next leads to page 2.
                shown = game.Run("click Previous", "click Next", "frames 2", "show");
                Assert.Contains("PageCounter: text \"2 / 5\"", shown);
                Assert.Contains("Name3: text \"dog1\"\nScore3: text \"10\"", shown);
                Assert.Contains("Name4: text \"\"\nScore4: text \"\"", shown);

                // Four clicks from page 2 reach page 5, the last one, which has only empty rows.
                shown = game.Run("click Next", "click Next", "click Next", "click Next", "frames 2", "show");
                Assert.Contains("PageCounter: text \"5 / 5\"", shown);
                Assert.Contains("Name1: text \"\"", shown);

                server.Stop();
                // With the server stopped, Previous cannot load a page: the counter stays at 5 / 5
                // and nothing reaches Engine.errors.
                shown = game.Run("click Previous", "frames 2", "show");
                Assert.Empty(Engine.errors);
                Assert.Contains("PageCounter: text \"5 / 5\"", shown);
                Assert.Contains("scene MainMenu", game.Run("click Back"));
            }
            finally
            {
                // The variable is cleared and the server stopped even if an assertion fails, so
                // later tests do not inherit them.
                Environment.SetEnvironmentVariable("HIGHSCORES_URL", null);
                server.Stop();
            }
        }
    }
}
