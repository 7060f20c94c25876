/*
 * A plain exception type with an optional message and no fields or behaviour added.
 */
using System;

namespace Assets.Scripts.Business.Youtube.YoutubeExtractor.Exceptions
{
	public class VideoNotAvailableException : Exception
	{
		public VideoNotAvailableException()
		{}

		public VideoNotAvailableException(string message) : base(message)
		{}
	}
}
