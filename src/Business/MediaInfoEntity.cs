/*
 * Media properties as name-value dictionaries: one each for general, video and menu data, plus
 * int-keyed sets for audio and text.
 */
using System.Collections.Generic;
using Rvolution.Api.Common;

namespace Assets.Scripts.Business
{
    public class MediaInfoEntity
    {
        public Dictionary<string, string> GeneralProperties;
        public Dictionary<string, string> VideoProperties;
        public Dictionary<string, string> MenuProperties;
        public Dictionary<int, Dictionary<string, string>> AudioProperties;
        public Dictionary<int, Dictionary<string, string>> TextProperties;
    }
}
