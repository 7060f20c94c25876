// Stands in for the maker's server: picture requests.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Rvolution.Api.Common;
using Rvolution.Api.Common.Requests;
using Rvolution.Api.Common.Results;

namespace Rvolution.Server
{
    public partial class Handlers
    {
        /// <summary>Where the pictures the answers name are served: /pictures/{hash} at the served address.</summary>
        private string PictureUrlPrefix => _state.BaseUrl + "/pictures/";

        /// <summary>
        /// The picture's bytes: an uploaded one as it was sent, any other a blank PNG of the size
        /// asked (there are no real pictures here). Null (no picture) for an empty hash.
        /// </summary>
        public byte[] Picture(PictureRequest request)
        {
            if (string.IsNullOrEmpty(request.Hash))
                return null;
            if (_state.Blobs.TryGetValue(request.Hash, out var uploaded))
                return Convert.FromBase64String(uploaded);
            return PictureBlankPng(Math.Clamp(request.Width, 8, 1024), Math.Clamp(request.Height, 8, 1024));
        }

        /// <summary>
        /// Sets the item's poster or background (and its children's when asked) to the picture
        /// chosen from a search (Url) or uploaded (BytesInBase64, kept under its hash).
        /// </summary>
        public ChangePictureResult ChangePicture(ChangePictureRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<ChangePictureResult>(ErrorCode.NotFound);
            string hash;
            if (!string.IsNullOrEmpty(request.Url))
                hash = request.Url.StartsWith(PictureUrlPrefix, StringComparison.Ordinal) ? request.Url.Substring(PictureUrlPrefix.Length) : Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(request.Url))).ToLowerInvariant();
            else if (!string.IsNullOrEmpty(request.BytesInBase64))
            {
                hash = Convert.ToHexString(SHA1.HashData(Convert.FromBase64String(request.BytesInBase64))).ToLowerInvariant();
                _state.Blobs[hash] = request.BytesInBase64;
            }
            else
                return Fail<ChangePictureResult>(ErrorCode.MissingParameter);
            var changed = new[] { item }.Concat(request.ApplyToChildren ? Children(item.Id).SelectMany(c => new[] { c }.Concat(Children(c.Id))) : Enumerable.Empty<Item>()).ToList();
            foreach (var target in changed)
            {
                if (request.PictureType == PictureType.Poster)
                    target.Poster = hash;
                else
                    target.Background = hash;
            }
            return Ok(new ChangePictureResult { ButtonsToRefresh = Refresh(changed.Select(i => i.Id), request.CurrentActiveMenus) });
        }

        /// <summary>
        /// The pictures found for the item: its own, then the catalogue's of the asked kind (the
        /// titles' posters, or its backgrounds).
        /// </summary>
        public SearchPictureResult SearchPicture(SearchPictureRequest request)
        {
            var item = FindItem(request.ItemId);
            if (item == null)
                return Fail<SearchPictureResult>(ErrorCode.NotFound);
            var found = new[] { request.PictureType == PictureType.Poster ? item.Poster : item.Background }
                .Concat(request.PictureType == PictureType.Poster ? _state.Catalogue.Titles.Select(t => t.Poster) : _state.Catalogue.Backgrounds)
                .Where(h => !string.IsNullOrEmpty(h)).Distinct();
            return Ok(new SearchPictureResult
            {
                SearchEntities = found.Select(h => new PictureResult { Uri = PictureUrlPrefix + h, PictureType = request.PictureType, CulturesName = new[] { "en" }, PictureSource = ScraperName.Rvideodb, Rating = 5 }).ToArray(),
            });
        }

        /// <summary>A blank grey PNG (8-bit greyscale), with a text chunk so it is never under 100 bytes.</summary>
        private static byte[] PictureBlankPng(int width, int height)
        {
            var rows = new byte[(width + 1) * height];
            for (var i = 0; i < rows.Length; i++)
                rows[i] = (byte)(i % (width + 1) == 0 ? 0 : 128);
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
                zlib.Write(rows);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            PictureChunk(png, "IHDR", header);
            PictureChunk(png, "tEXt", Encoding.ASCII.GetBytes("Comment\0blank placeholder picture from the server stand-in"));
            PictureChunk(png, "IDAT", pixels.ToArray());
            PictureChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void PictureChunk(Stream png, string type, byte[] data)
        {
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var crc = 0xFFFFFFFFu;
            foreach (var b in typed)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            var number = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(number, data.Length);
            png.Write(number);
            png.Write(typed);
            BinaryPrimitives.WriteUInt32BigEndian(number, ~crc);
            png.Write(number);
        }
    }
}
