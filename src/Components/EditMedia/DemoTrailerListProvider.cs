/*
 * Builds the list of demo trailers the user can still pick in the edit-media choices popup.
 * Prepare merges the database trailer paths with the paths already associated and reduces each to
 * a bare file name. It records each file name with its full path in FilenameToPathDictionnary.
 * Only names whose path is not already associated are passed to the popup's Fill, so the popup
 * shows names while the dictionary maps a chosen name back to its path.
 */
using Assets.Scripts.Helpers;
using Rvolution.Api.Common.Containers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Components.EditMedia
{
    public class DemoTrailerListProvider : IChoiceListProvider
    {
        public Dictionary<string, string> FilenameToPathDictionnary = new Dictionary<string, string>();
        private List<string> _actualDemoTrailers;
        private OutlinedEditMediaChoicesPopupComponent _editMediaChoicesPopup;
        private List<DemoTrailerModel> _databaseDemoTrailers;

        public DemoTrailerListProvider(OutlinedEditMediaChoicesPopupComponent editMediaChoicesPopup, List<string> actualDemoTrailers, List<DemoTrailerModel> databaseDemoTrailers)
        {
            _actualDemoTrailers = actualDemoTrailers;
            _editMediaChoicesPopup = editMediaChoicesPopup;
            _databaseDemoTrailers = databaseDemoTrailers;
            
        }

        public void Prepare()
        {
            DemoTrailerHelper demoTrailerHelper = new DemoTrailerHelper();

            List<string> databaseDemoTrailerFileNames = new List<string>();

            databaseDemoTrailerFileNames = _databaseDemoTrailers.Select(k => k.Path).ToList();

            if (databaseDemoTrailerFileNames == null)
            {
                databaseDemoTrailerFileNames = new List<string>();
            }
            if (_actualDemoTrailers == null)
            {
                _actualDemoTrailers = new List<string>();
            }
            
            List<string> fileNamesWithoutExist = new List<string>();

            foreach (var textRef in databaseDemoTrailerFileNames.Union(_actualDemoTrailers).ToList().Distinct())
            {
                // Keeps the text after the last '<' or '>', turns backslashes into slashes and
                // takes the file name: "x<y>dir\clip.mp4" becomes "dir/clip.mp4" and then
                // "clip.mp4".
                var fileName = Path.GetFileName(textRef.Split('<', '>').Last().Replace('\\', '/'));
                // The first path seen for a file name wins, and later paths with the same name are
                // neither mapped nor offered; database paths come first in the union.
                if (!FilenameToPathDictionnary.Keys.Contains(fileName))
                {
                    // Paths that are already associated are mapped but not offered again.
                    if (!_actualDemoTrailers.Contains(textRef))
                    {
                        fileNamesWithoutExist.Add(fileName);
                    }
                    FilenameToPathDictionnary.Add(fileName, textRef);
                }
            }

            _editMediaChoicesPopup.Fill(fileNamesWithoutExist);
        }
    }
}
