/*
 * Produces a 16-digit hexadecimal fingerprint of a file from sampled bytes instead of the whole
 * file. A ThreadedMethod worker opens the file and picks a sampler. ISO images go to
 * ComputeIsoHash, which fills a 128 KiB buffer through recursive ReadPart calls, and other files
 * use their first and last 64 KiB. The buffer is summed as little-endian 64-bit words onto the
 * file length, and ToHexadecimal formats the total.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public static class HashHelper
    {
        /// <summary>
        ///     Computes a hash of a file on a worker thread
        ///     and passes it to the callback
        /// </summary>
        public static IEnumerator ComputeHash(string filenameToCompute, Action<string> onresult)
        {
            // A missing file ends the coroutine at once with a null result and starts no worker.
            if (!File.Exists(filenameToCompute))
            {
                onresult(null);
                yield break;
            }

            // Set by the worker and read only after the wait below.
            string result = null;
            ThreadedMethod thread = new ThreadedMethod(() =>
            {
                using (Stream f = File.OpenRead(filenameToCompute))
                {
                    var extension = Path.GetExtension(filenameToCompute);
                    // The extension test ignores case, so .ISO also takes the sampled path, at
                    // depth 6.
                    ulong hash = extension != null && extension.ToLowerInvariant() == ".iso" ? ComputeIsoHash(f, 6) : ComputeHash(f);
                    result = ToHexadecimal(hash);
                }
            });
            yield return thread.WaitThreadOver();
            // Blocks the thread running the coroutine for 200 ms before the callback runs.
            Thread.Sleep(200);
            onresult?.Invoke(result);
        }

        private static ulong ComputeHash(Stream input)
        {
            if (input == null)
                return 0;
            ulong fsize = (ulong)input.Length;

            byte[] buf = new byte[131072];
            input.Read(buf, 0, 65536);

            // For a 100,000-byte file, the first read takes bytes 0–65535; this seeks to 34,464,
            // so the second read takes the last 65,536 bytes.
            input.Position = Math.Max(0, input.Length - 65536);
            input.Read(buf, 65536, 65536);

            // Each pass reads 8 bytes, lowest first, so 16,384 words are added to the length.
            for (int i = 0; i < 131072;)
                fsize += buf[i++] | (((ulong)buf[i++]) << 8) | (((ulong)buf[i++]) << 16) | (((ulong)buf[i++]) << 24) | (((ulong)buf[i++]) << 32) | (((ulong)buf[i++]) << 40) | (((ulong)buf[i++]) << 48) | (((ulong)buf[i++]) << 56);
            return fsize;
        }
        private static ulong ComputeIsoHash(Stream input, int prof = 0)
        {
            if (input == null)
                return 0;
            ulong fsize = (ulong)input.Length;
            int bufSize = 131072;
            byte[] buf = new byte[bufSize];
            if (fsize < (ulong)bufSize)
                return ComputeHash(input);

            int sampleSize;
            sampleSize = (bufSize / 2);
            int iteration = 0;
            int i;
            // Halving prof times sets the sample size, so depth 6 turns 65536 into 1024; if the
            // size reaches 1, prof is lowered to the number of halvings done.
            for (i = 0; i < prof; i++)
            {
                sampleSize = sampleSize / 2; iteration++;
                if (sampleSize == 1)
                {
                    prof = iteration;
                    break;
                }
            }
            // Depth 0 reads 2 samples and each level d adds 2^d, so 2^(prof+1) samples of
            // 65536/2^prof bytes fill exactly 131072 bytes; depth 6 gives 128 samples of 1024.
            ReadPart(0, input.Length, buf, (ulong)sampleSize, input, 0, (ulong)prof, 0, true);
            for (i = 0; i < bufSize;)
                fsize += buf[i++] | (((ulong)buf[i++]) << 8) | (((ulong)buf[i++]) << 16) | (((ulong)buf[i++]) << 24) | (((ulong)buf[i++]) << 32) | (((ulong)buf[i++]) << 40) | (((ulong)buf[i++]) << 48) | (((ulong)buf[i++]) << 56);
            return fsize;
        }
        private static int ReadPart(long start, long end, byte[] buf, ulong sampleSize, Stream input, int readOffset, ulong targetProf, ulong currProf, bool left)
        {
            if (currProf > targetProf) { return readOffset; }
            if (currProf == 0)
            {
                input.Position = Math.Max(0, start);
                input.Read(buf, readOffset, (int)sampleSize);
                readOffset += (int)sampleSize;
                input.Position = Math.Max(0, end - (int)sampleSize);
                input.Read(buf, readOffset, (int)sampleSize);
                readOffset += (int)sampleSize;
            }
            else
            {
                // Below the top call, a left call reads the tail of its range and a right call
                // reads the head, so level 1 reads the sample ending at end/2 and the one starting
                // there.
                if (left)
                {
                    input.Position = Math.Max(0, end - (long)sampleSize);
                    input.Read(buf, readOffset, (int)sampleSize);
                    readOffset += (int)sampleSize;
                }
                else
                {
                    input.Position = Math.Max(0, start);
                    input.Read(buf, readOffset, (int)sampleSize);
                    readOffset += (int)sampleSize;
                }
            }

            readOffset = ReadPart(0, end / 2, buf, sampleSize, input, readOffset, targetProf, currProf + 1, true);
            return ReadPart(end / 2, end, buf, sampleSize, input, readOffset, targetProf, currProf + 1, false);
        }
        /// <summary>
        /// Writes 16 lowercase hex digits, most significant byte first: 0x1234 gives
        /// 0000000000001234.
        /// </summary>
        public static string ToHexadecimal(ulong l)
        {
            var result = new StringBuilder();

            for (int i = 56; i >= 0; i -= 8)
            {
                result.Append(((l >> i) & 0xff).ToString("x2"));
            }
            return result.ToString();
        }


        /// <summary>
        /// Get the hash only if it seems to look like a real one
        /// </summary>
        public static string GetIfHash(string hash)
        {
            if (hash == null) return null;
            // Only strings of exactly 40 characters pass; null and any other length give null.
            if (hash.Length == 40)
                return hash;

            return null;
        }
    }
}
