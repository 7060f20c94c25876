/*
 * Classifies files by extension as video, music, picture or APK. The static constructor copies the
 * three public extension arrays into hash sets once, and each Is...File method lower-cases the
 * extension and looks it up. Extensions include the leading dot, so ".MKV" matches video but "mkv"
 * does not. A null extension throws inside the try block and yields false.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Business
{
	public class ScanConst
	{
		private static HashSet<string> musicExtensions;
		private static HashSet<string> videoExtensions;
		private static HashSet<string> pictureExtensions;

		/// <summary>
		/// Builds a new array on every read. Duplicates such as ".wmv" collapse in the set. ".asx",
		/// ".asf", ".mp2" and ".wm" are also music extensions, so one extension can pass both
		/// IsVideoFile and IsMusicFile.
		/// </summary>
		public static IEnumerable<string> VideoExtension
		{
			get
			{
				return new[]
				{
					".avi", ".mkv", ".mk3d", ".mpg", ".divx", ".mpeg", ".wmv", ".ts", ".svi", ".asx", ".asf", ".wmx",
					".wmv", ".wm", ".wmp", ".mpe", ".vob", ".m1v", ".m2v", ".tp", ".trp", ".dmb", ".mp4", ".mp2", ".m4v", ".m", ".mvb", ".ogv", 
					".flv", ".mqv", ".mov", ".ps", ".qt", ".iso", ".m2ts", ".mts", ".wtv", ".m2t"
				};
			}
		}

		/// <summary>
		/// ".stem.mp4" matches only if the caller passes that whole string; Path.GetExtension would
		/// return ".mp4" alone. ".mus" is listed twice and collapses in the set.
		/// </summary>
		public static IEnumerable<string> MusicExtension
		{
			get
			{
				return new[]
				{
					".aac",".dts",".flac",".ogg",".wav",".wma",".aiff",".mp3",".ape",".pcm",".m4a",".mpa",".ac3",".a52",".dff",
					".dft",".dfn",".dtshd",".3ga",".zab",".arf",".cda",".trm",".aa",".ocdf",".rec",".mus",".moi",".aax",
					".wem",".mv3",".wv",".amr",".xkr",".nmf",".ajp",".fsb",".wrf",".adts",".ram",".cdfs",".aaf",".oma",
					".sng",".fls",".asx",".ses",".vdj",".2ch",".mka",".mp4a",".au",".nmsv",".elastik",".caf",".m4r",
					".vox",".nki",".mogg",".dkd",".bmw",".spx",".voc",".thd",".ap4",".i3pack",".snd",".muk",".midi",
					".stem.mp4",".ulaw",".kux",".uax",".sdx",".tak",".asf",".aud",".rip",".gig",".m4b",".nsmp",".w02",
					".kar",".mx6",".wax",".seq",".swa",".smf",".aif",".sps",".rtm",".shn",".hma",".opus",".ra",".rms",
					".rfl",".aob",".adg",".h2p",".mid",".sts",".acd",".acm",".bvf",".jam",".sd2f",".mpc",".aa3",".fla",
					".cpa",".dva",".tsh",".son",".zax",".nist",".mfb",".rsn",".cdda",".rma",".smfmf",".s48",".w64",
					".sw",".cdr",".at3",".aria",".aifc",".mx4",".sa1",".brstm",".mgb",".ima4",".zaf",".imf",".mmm",
					".wave",".m2a",".sfz",".sonic",".mf3",".dma",".mo3",".pttune",".alac",".raw",".rmp",".msa",".dat",
					".vig",".mp2",".rel",".mjf",".obw",".vqf",".esu",".wa!",".rmj",".ppcx",".laa","._02",".fc14",".wm",
					".brr",".mp1",".sg2",".mkw",".cmo",".mp3a",".sy_",".msq",".da",".mpga",".ast",".mpg3",".la",".dw",
					".g723",".rso",".nak",".minigsf",".dcm",".mus",".dig",".mlp",".iaf",".a3s",".m2s"
				};
			}
		}

		public static IEnumerable<string> ImageExtension
		{
			get
			{
				return new[]
				{
					".jpg", ".png", ".bmp", ".gif"
				};
			}
		}

		static ScanConst()
		{
			musicExtensions = new HashSet<string>(MusicExtension);
			videoExtensions = new HashSet<string>(VideoExtension);
			pictureExtensions = new HashSet<string>(ImageExtension);
		}

		public static bool IsVideoFile(string extension)
		{
			try
			{
				// ToLowerInvariant on a null extension throws, and the catch turns that into
				// false.
				if (videoExtensions != null && videoExtensions.Contains(extension.ToLowerInvariant()))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		public static bool IsMusicFile(string extension)
		{
			try
			{
				if (musicExtensions != null && musicExtensions.Contains(extension.ToLowerInvariant()))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		public static bool IsPictureFile(string extension)
		{
			try
			{
				if (pictureExtensions != null && pictureExtensions.Contains(extension.ToLowerInvariant()))
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}

		public static bool IsApkFile(string extension)
		{
			try
			{
				// Compared as given, without lower-casing, so ".APK" returns false; null returns
				// false without throwing.
				if (extension == ".apk")
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}

			return false;
		}
	}
}
