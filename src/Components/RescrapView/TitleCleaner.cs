using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.Scripts.Components.RescrapView
{
    /// <summary>
    /// Title cleaner to get clean name to search on imdbclass
    /// Remove all 
    /// Replace all
    /// If IsExludeAtFirstFind is true, remove and delete all string after first exclusion find
    /// </summary>
    class TitleCleaner
    {
        #region Fields

        /// <summary>
        /// Static, so every instance shares it and InitExclusionList resets it for all of them.
        /// </summary>
        private static List<string> _exclusionDictionnary;
        private bool _isExcludeAtFirstFind;
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TitleCleaner()
        {
        }

        /// <summary>
        /// Clean extra caractere from movie title
        /// </summary>
        /// <param name="movieTitle">Split title of the movie</param>
        /// <returns>String cleaned</returns>
        public string CleanMovieTitle(string movieTitle)
        {
            if (movieTitle == null)
                return null;

            // Dots, dashes and underscores become spaces so the word-boundary patterns below can
            // match.
            movieTitle = movieTitle.Replace(".", " ").Replace("-", " ").Replace("_", " ");

            var regex = new Regex(@"\s?\s{2,}?\s?");
            var indexCutTitle = movieTitle.Length;
            foreach (var s in _exclusionDictionnary)
            {
                // Matches a word in brackets or parentheses, or as a space-separated word; words
                // go in unescaped, so regex characters in settings act as regex syntax.
                var exp = @"(((\[)\s?\b)|(\(\s?\b))(" + s + @")((\s?\)|(\s?\])))|(\s" + s + @"(\s|$))";
                var rg = new Regex(exp, RegexOptions.IgnoreCase);
                var rgResult = rg.Match(movieTitle);

                if (rgResult.Success)
                {
                    //store index
                    var index = movieTitle.IndexOf(rgResult.Value);

                    if (_isExcludeAtFirstFind)
                    {
                        if (indexCutTitle > index)
                            indexCutTitle = index;
                    }
                    else
                    {
                        movieTitle = rg.Replace(movieTitle, " ");
                    }
                }
            }
            //remove title after first exclusion find
            if (_isExcludeAtFirstFind)
            {
                //remove after (, [, - or other exclusion find
                var temp = movieTitle.Remove(indexCutTitle, movieTitle.Length - indexCutTitle);
                // Collapses runs of spaces left by removals into single spaces.
                return regex.Replace(temp.Trim(), " ");
            }
            else
                return regex.Replace(movieTitle.Trim(), " ");
        }

        /// <summary>
        /// Add exclusion list
        /// </summary>
        /// <param name="excludedWords"></param>
        public void AddExclusionList(string excludedWords)
        {
            if (_exclusionDictionnary == null)
            {
                _exclusionDictionnary = new List<string>();
            }
            if (!string.IsNullOrEmpty(excludedWords))
            {
                // Words are split on single spaces; brackets are removed and empties and
                // duplicates skipped.
                var dictionnary = excludedWords.Split(' ');
                foreach (var s in dictionnary)
                {
                    var str = s.Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "");
                    if (!string.IsNullOrEmpty(str) && !_exclusionDictionnary.Contains(str))
                        _exclusionDictionnary.Add(str);
                }
            }
        }

        /// <summary>
        /// Import data and init dictionnary
        /// </summary>
        public void InitExclusionList(string excludedWords, bool isExcludeAtFirstFind)
        {
            _isExcludeAtFirstFind = isExcludeAtFirstFind;
            _exclusionDictionnary = new List<string>();
            AddExclusionList(excludedWords);
        }
        #endregion
    }
}
