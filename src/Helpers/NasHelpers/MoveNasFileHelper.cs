using System;
using System.Collections;
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers.NasHelpers
{
    /// <summary>
    /// Moves a video stored on the R_volution NAS into the NAS's movie or series folder under
    /// its new title before a rescrap, and gives the moved file's path in database form
    /// ("\\HOST\Videos\...").
    /// </summary>
    public class MoveNasFileHelper
    {
        private readonly ItemType _type;
        private readonly string _path;
        private readonly string _title;
        private readonly string _seasonAndEpisode;

        public MoveNasFileHelper(Guid mediaId, ItemType type, string path, string title, string seasonAndEpisode)
        {
            _type = type;
            _path = path;
            _title = title;
            _seasonAndEpisode = seasonAndEpisode;
        }

        /// <summary>
        /// Reports the new database path and Success, BadHostName for a path that is not on the
        /// NAS, or CantMoveFile when the move failed. No button needs a refresh after a move.
        /// </summary>
        public IEnumerator Execute(Action<string, ErrorCode, ButtonRefresh[]> onDone)
        {
            if (!NasHelper.IsPathFromRvolutionNas(_path))
            {
                onDone(null, ErrorCode.BadHostName, null);
                yield break;
            }

            var isEpisode = _type == ItemType.Episode || _type == ItemType.TV_EPISODE;
            string movedPath = null;
            yield return NasHelper.MoveVideoToCorrectFolder(isEpisode ? ItemType.TV_EPISODE : ItemType.Movie, _path, _title, _seasonAndEpisode, k => movedPath = k);

            // The mounted path is turned back into the NAS path, from the movie or series
            // folder on.
            var folderIndex = movedPath?.LastIndexOf(isEpisode ? "TVShows" : NasHelper.DefaultMoviesFolderName + @"\", StringComparison.Ordinal) ?? -1;
            if (folderIndex < 0)
            {
                onDone(null, ErrorCode.CantMoveFile, null);
                yield break;
            }

            var host = _path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries)[0];
            var databasePath = @"\\" + host + @"\" + NasHelper.DefaultVideoFolderName + @"\" + movedPath.Substring(folderIndex).Replace('/', '\\');
            onDone(databasePath, ErrorCode.Success, null);
        }
    }
}
