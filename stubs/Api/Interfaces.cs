// Stands in for the maker's separate API library (Rvolution.Api.Common): the request and result
// interfaces, written from their callers in src/.
using System;

namespace Rvolution.Api.Common.RequestInterfaces
{
    /// <summary>
    /// Every request carries the application key and the signed-in user's key.
    /// </summary>
    public interface IRequest
    {
        Guid ApiKey { get; set; }
        Guid AuthKey { get; set; }
    }

    /// <summary>
    /// A request that works on one collection (library) of the server.
    /// </summary>
    public interface ICollectionRequest : IRequest
    {
        string Collection { get; set; }
    }
}

namespace Rvolution.Api.Common
{
    /// <summary>
    /// Every result reports how the call went.
    /// </summary>
    public interface IResult
    {
        ErrorCode ErrorCode { get; }
    }
}
