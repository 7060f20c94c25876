/*
 * Shows how much disk space four cache categories use and lets the user empty one of them. Start
 * builds each category's directory list and hands it to its LineComponent, then sums the file
 * sizes into that line's label. ClearCache deletes the files in the clicked line's directories and
 * recomputes that line's size. Only files directly inside each directory are counted or deleted;
 * subdirectories are not touched.
 */
using System.Collections;
using System.IO;
using Assets.Scripts.Business;
using UnityEngine;

public class CacheManagerComponent : MonoBehaviour
{
    [SerializeField]
    private LineComponent _imagesLine;
    [SerializeField]
    private LineComponent _animatedBackgroundsLine;
    [SerializeField]
    private LineComponent _soundtracksLine;
    [SerializeField]
    private LineComponent _otherLine;

    /// <summary>
    /// Directory lists, one per line, filled by InitPaths; they must exist before the lines' Init
    /// calls in Start.
    /// </summary>
    private string[] _imagesDirectories;
    private string[] _animatedBackgroundsDirectories;
    private string[] _soundtracksDirectories;
    private string[] _otherDirectories;

    private void Start()
    {
        // Resolved first because each LineComponent keeps the array it is given and later reads it
        // back through Directories.
        InitPaths();

        _imagesLine.Init(_imagesDirectories);
        _animatedBackgroundsLine.Init(_animatedBackgroundsDirectories);
        _soundtracksLine.Init(_soundtracksDirectories);
        _otherLine.Init(_otherDirectories);

        RefreshSize(_imagesLine);
        RefreshSize(_animatedBackgroundsLine);
        RefreshSize(_soundtracksLine);
        RefreshSize(_otherLine);
    }

    private void InitPaths()
    {
        _imagesDirectories = new string[]
        {
            BusinessPath.Instance.GetContextualPath("Background"),
            BusinessPath.Instance.GetContextualPath("Poster"),
            BusinessPath.Instance.GetContextualPath("Silver-Background"),
            BusinessPath.Instance.GetContextualPath("Silver-Poster"),
            BusinessPath.Instance.GetContextualPath("Default-Background"),
            BusinessPath.Instance.GetContextualPath("Default-Poster")
        };
        _animatedBackgroundsDirectories = new string[]
        {
            BusinessPath.Instance.GetContextualPath("AnimatedBackgrounds")
        };
        _soundtracksDirectories = new string[]
        {
            BusinessPath.Instance.GetContextualPath("Soundtracks")
        };
        _otherDirectories = new string[]
        {
            BusinessPath.Instance.GetContextualPath("updates")
        };
    }

    public void ClearCache(LineComponent lineClicked)
    {
        StartCoroutine(ClearCacheCoroutine(lineClicked));
    }

    public IEnumerator ClearCacheCoroutine(LineComponent lineClicked)
    {
        foreach (var stringDirectory in lineClicked.Directories)
        {
            var directory = new DirectoryInfo(stringDirectory);
            // Missing directories are skipped, so a category whose folder was never created clears
            // without error.
            if (directory != null && directory.Exists)
            {
                foreach (FileInfo file in directory.GetFiles())
                {
                    file.Delete();                    
                }
            }
        }
        // Recomputed after deleting so the label reflects the emptied directories; it reads 0 B
        // once every file is gone.
        yield return RefreshSizeCoroutine(lineClicked);
    }

    private void RefreshSize(LineComponent component)
    {
        StartCoroutine(RefreshSizeCoroutine(component));
    }

    /// <summary>
    /// Has no yield before its end, so the whole sum and the label update run in the coroutine's
    /// first step.
    /// </summary>
    private IEnumerator RefreshSizeCoroutine(LineComponent component)
    {
        double size = 0;
        foreach (var stringDirectory in component.Directories)
        {
            var directory = new DirectoryInfo(stringDirectory);
            if (directory != null && directory.Exists)
            {
                size += GetDirectorySize(directory);
            }
        }
        component.UpdateSizeValue(size);
        yield break;
    }

    /// <summary>
    /// Adds up the Length of the files directly in the directory, because GetFiles without a search
    /// option does not recurse. A null directory gives 0; the result is in bytes.
    /// </summary>
    public static long GetDirectorySize(DirectoryInfo directory)
    {
        long size = 0;

        if (directory == null)
        {
            return 0;
        }

        // Add file sizes.
        var fis = directory.GetFiles();
        foreach (var fi in fis)
        {
            size += fi.Length;
        }
        return size;
    }
}
