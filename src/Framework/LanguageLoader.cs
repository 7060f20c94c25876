/*
 * Loads every language text asset under Resources/Languages into LanguageDictionary, then selects
 * the current culture. A user-side XML file with the same name, when present, is read instead of
 * the bundled asset. Before loading, user-side files are deleted when the stored version file is
 * missing or differs from UnityVersion.Version.
 */
using System.Globalization;
using Assets.Scripts.Business;
using System;
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Framework
{

    /// <summary>
    /// The component that load the ressource
    /// </summary>
    public static class LanguageLoader
    {
        /// <summary>
        /// Load the ressource
        /// </summary>
        public static void LoadRessource()
        {
            if (File.Exists(BusinessPath.Instance.GetLanguageFileVersionPath()))
            {
                var version = File.ReadAllText(BusinessPath.Instance.GetLanguageFileVersionPath());
                if (UnityVersion.Version != version)
                {
                    // Deleting the version file as well means the next call takes the else branch
                    // and wipes user files again, unless the file has been rewritten in between.
                    File.Delete(BusinessPath.Instance.GetLanguageFileVersionPath());
                    RemoveAllUserLanguages();
                }
            }
            else
            {
                RemoveAllUserLanguages();
            }

            var files = Resources.LoadAll<TextAsset>("Languages");
            foreach (var file in files)
            {
                // The hi-IN file is skipped
                if (file.name == "hi-IN") continue;

                // Get file path to override ressource if necessary
                var filename = BusinessPath.Instance.GetLanguageFile(file.name + ".xml");

                RessourceLanguageDictionnary dictionary;

                // A user-side file, for example "fr-FR.xml" in the languages folder, overrides the
                // bundled asset named "fr-FR".
                if(File.Exists(filename))
                {
                    dictionary = new RessourceLanguageDictionnary(File.ReadAllText(filename));
                }
                else 
                {
                    dictionary = new RessourceLanguageDictionnary(file.ToString());
                }

                // Load runs before CultureName is read at registration.
                dictionary.Load();

                try
                {
                    // GetCultureInfo throws for a name it does not know. The catch logs a warning
                    // and skips only this dictionary, so the loop goes on to the next asset.
                    LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo(dictionary.CultureName), dictionary);
                }
                catch (Exception)
                {
                    Debug.LogWarning("Culture info not supported : " + dictionary.CultureName);
                }

                // The asset can be unloaded because the dictionary was built from its text.
                Resources.UnloadAsset(file);
            }

            SetCultureInfo(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Remove user-side language files
        /// </summary>
        private static void RemoveAllUserLanguages()
        {
            try
            {
                // GetFiles is not recursive. Any failure, such as a missing folder, is logged and
                // leaves the remaining files in place.
                string[] strings = Directory.GetFiles(BusinessPath.Instance.LanguagesPath);
                foreach (var filePath in strings)
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to delete language files (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Set the culture info
        /// </summary>
        public static void SetCultureInfo(CultureInfo culture)
        {
            // With no RessourceLanguageDictionnary registered for the culture, for example fr-CA
            // when only fr-FR was loaded, the context falls back to en-US.
            if (LanguageDictionary.GetDictionary(culture) is RessourceLanguageDictionnary)
                LanguageContext.Instance.Culture = culture;
            else
                LanguageContext.Instance.Culture = CultureInfo.CreateSpecificCulture("en-US");
        }
    }
}
