/*
 * Holds one demo trailer path with two strings derived from it: the bare file name, and a display
 * path whose bracketed part is replaced by a localized label. SetPath recomputes all three fields
 * together.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using System.IO;
using System.Linq;

public class DemoTrailerAssociationLineModel
{
    public string FileName;
    public string Path;
    public string PathToDisplay;
    public DemoTrailerAssociationsComponent ControllerComponent;
    public bool IsMoving;

    public DemoTrailerAssociationLineModel(string path, DemoTrailerAssociationsComponent controllerComponent)
    {
        ControllerComponent = controllerComponent;

        SetPath(path);
    }

    public void SetPath(string path)
    {
        // Takes the text after the last '<' or '>', turns backslashes into slashes, and drops the
        // folders and the extension; "<USB1>\movies\a.mkv" gives "a".
        FileName = System.IO.Path.GetFileNameWithoutExtension(path.Split(new[] { '<', '>' }).Last().Replace("\\", "/"));
        Path = path;
        PathToDisplay = HideCommonPath(path);
    }

    public string HideCommonPath(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return text;
        }

        var split = text.Split(new[] { '<', '>' }, System.StringSplitOptions.RemoveEmptyEntries);
        // Only the "<x>rest" shape yields two pieces, so "<USB1>/movies/a.mkv" becomes
        // "<label>/movies/a.mkv"; any other shape is returned unchanged.
        if (split.Length == 2)
        {
            text = "<" + LocalizationComponent.TranslateText("FolderSelect.Amovible") + ">" + split[1];
        }

        return text;
    }
}
