/*
 * Builds a TechnicalInfo from an analysed FileInfo through FileInfoToTechnicalInfoConverter, then
 * puts the media type in front of its Container text.
 */
using Assets.Scripts.Components.MediaInfo;
using Assets.Scripts.Helpers.AnalyseHelpers;
using Rvolution.Api.Common;

namespace Assets.Scripts.Components.MediaInfo
{
    public class TechnicalInfoHelper
    {
        #region public properties

        public TechnicalInfo ConvertFileInfoToTechnicalInfo(FileInfo fileInfo, string filepath)
        {
            if (fileInfo == null)
            {
                return null;
            }

            FileInfoToTechnicalInfoConverter fileInfoToTechnicalInfoConverter = new FileInfoToTechnicalInfoConverter(fileInfo);
            TechnicalInfo technicalInfo = fileInfoToTechnicalInfoConverter.GetResult();

            // The dot is removed on the FileInfo that was passed in: ".MKV" becomes "MKV", a
            // converter container "X" ends as "MKV X", and an empty one becomes just "MKV". A null
            // fileInfo returns null.
            fileInfo.MediaType = fileInfo.MediaType.Replace(".", "");
            if (string.IsNullOrWhiteSpace(technicalInfo.Container))
            {
                technicalInfo.Container = fileInfo.MediaType;
            }
            else
            {
                technicalInfo.Container = fileInfo.MediaType + " " + technicalInfo.Container;
            }

            return technicalInfo;
        }

        #endregion
    }
}
