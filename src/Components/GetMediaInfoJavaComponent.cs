/*
 * JavaInfo carries media details as plain string properties. GetMediaInfoJavaComponent holds a
 * file name, a compute flag, a JavaInfo result and an AutoResetEvent. The AutoResetEvent is
 * created unsignalled on first access to its property.
 */
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class JavaInfo
    {
        public string KEY_FRAMERATE { get; set; }
        public string KEY_VIDEO_CODEC { get; set; }
        public string KEY_AUDIO_CODEC { get; set; }
        public string KEY_DURATION { get; set; }
        public string KEY_LANGUAGE { get; set; }
        public string KEY_HEIGHT { get; set; }
        public string KEY_WIDTH { get; set; }
        public string KEY_CHANNEL_COUNT { get; set; }
        public string KEY_SUBTITLE { get; set; }
    }


    public class GetMediaInfoJavaComponent : MonoBehaviour
	{
		private string _filename;
		private AutoResetEvent _autoResetEvent;
		public AutoResetEvent AutoResetEvent
		{
			get
			{
				// Created on first read, and every later read returns the same instance.
				if (_autoResetEvent == null)
				{
					_autoResetEvent = new AutoResetEvent(false);
				}

				return _autoResetEvent;
			}
		}

		private bool _hasToCompute;
		public JavaInfo Result;
    }
}
