/*
 * Finds the folders marked as demo trailers in the settings. It also gets the trailer paths tied
 * to a media item, ordered by position, by running the association request to its end on the
 * calling thread.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Rvolution.Api.Common;

namespace Assets.Scripts.Helpers
{
    public class DemoTrailerHelper
    {
        public List<Folder> GetDemoTrailerFolders()
        {
            return RvolutionBusiness.Instance.Settings.Folders.Where(k => k.Type == FolderType.DemoTrailers).ToList();
        }

        public List<string> GetDemoTrailerPathsFromMedia(System.Guid mediaId)
        {
            List<Rvolution.Api.Common.Containers.DemoTrailerAssociation> demoTrailerAssociations = new List<Rvolution.Api.Common.Containers.DemoTrailerAssociation>();
            // The returned enumerator does nothing until it is stepped, so the callback only fills
            // the list during the loop below.
            var demoTrailersAssociatedToMediaResult = VelmeLin.GetDemoTrailersAssociatedToMedia(mediaId,
                k =>
                {
                    // A null response or null association list leaves the list null, and the
                    // method then returns an empty list.
                    demoTrailerAssociations = k?.DemoTrailerAssociations?.ToList();
                });

            while (demoTrailersAssociatedToMediaResult.MoveNext()) { }

            var result = new List<string>();
            if (demoTrailerAssociations != null)
            {
                result.AddRange(demoTrailerAssociations.OrderBy(k => k.Position).Select(k => k.Path));
            }

            return result;
        }
    }
}
