/// <summary>
/// Lists seven keys for business information, from ApiKey through NextMedia.
/// </summary>
public enum BusinessInformationEnum
{
    ApiKey,
    AuthKey,
    CollectionKey,
    Api,
    DeviceId,
    PreviousMedia,
    NextMedia
}
