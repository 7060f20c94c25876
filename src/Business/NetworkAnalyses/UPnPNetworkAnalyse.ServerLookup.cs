/*
 * Handles each answer to UPnP discovery: the datagram is read as text, listening is rearmed, and
 * the description fetched from the answer's location becomes a Player4KInfoResult in the shared
 * discovered list. _lock guards that list and is released during the blocking download. Receiving
 * runs as a chain of BeginReceive calls, each callback starting the next until the client is
 * disposed.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Scripts.Business.Results;
using UnityEngine;

namespace Assets.Scripts.Business.NetworkAnalyses
{
    public partial class UPnPNetworkAnalyse
    {
        /// <summary>
        /// The 3-second timeout bounds how long a callback blocks on .Result.
        /// </summary>
        private static readonly HttpClient _descriptionClient = new HttpClient { Timeout = TimeSpan.FromSeconds(3) };

        /// <summary>
        /// Reads one SSDP answer: its LOCATION header gives the device's address and the URL of
        /// its description, whose friendlyName and modelName name the player. The first answer
        /// from an address is kept. Listening goes on after each answer, failed or not.
        /// </summary>
        private void ServerLookup(IAsyncResult ar)
        {
            string answer = null;
            try
            {
                var bytes = _udpClient.EndReceive(ar, ref _ipClientPoint);
                answer = Encoding.ASCII.GetString(bytes);
            }
            catch (ObjectDisposedException)
            {
                // The client was closed: no more listening.
                return;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            try
            {
                // Rearmed before the slow download so further answers are received meanwhile; a
                // failed read leaves answer null and ends here.
                _udpClient.BeginReceive(ServerLookup, null);

                // Header names match in any case; Trim also drops the \r of CRLF line ends.
                var location = answer?.Split('\n').Select(line => line.Trim())
                    .FirstOrDefault(line => line.StartsWith("LOCATION:", StringComparison.OrdinalIgnoreCase))
                    ?.Substring("LOCATION:".Length).Trim();
                if (string.IsNullOrEmpty(location))
                {
                    return;
                }

                var ip = CleanLocation(location);
                lock (_lock)
                {
                    // Checked before the download, so a known address costs no request.
                    if (ip == 0 || _playerDiscovered.Any(k => k.Ip == ip))
                    {
                        return;
                    }
                }

                var description = _descriptionClient.GetStringAsync(location).Result;
                var player = new Player4KInfoResult
                {
                    Ip = ip,
                    Name = ReadElement(description, "friendlyName"),
                    PlayerModel = ReadElement(description, "modelName"),
                };
                lock (_lock)
                {
                    // Checked again: another callback may have added this address while the
                    // download ran unlocked.
                    if (!_playerDiscovered.Any(k => k.Ip == ip))
                    {
                        _playerDiscovered.Add(player);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                //app is quitting
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static string ReadElement(string xml, string name)
        {
            var match = Regex.Match(xml, "<" + name + ">(.*?)</" + name + ">", RegexOptions.Singleline);
            // Singleline lets the value span lines; its first match is trimmed and entity-decoded.
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value.Trim()) : null;
        }
    }
}
