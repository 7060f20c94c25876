// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// Requests about folders, files, shares, scans and tasks: plain classes posted as JSON; each is an
// IRequest, and an ICollectionRequest when it works on one collection.
using System;
using System.Collections.Generic;
using Rvolution.Api.Common.RequestInterfaces;
using Rvolution.Api.Common.Results;

namespace Rvolution.Api.Common.Requests
{
    public class CancelScasTaskRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ChangeVideoPathRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public string NewVideoPath { get; set; }
        public string OldVideoPath { get; set; }
    }

    public class ClearMediaScasErrorRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class CountMediaScasErrorRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class FilesRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string[] Extentions { get; set; }
        public string Path { get; set; }
    }

    public class FolderInfoRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public bool CreateIfNotExist { get; set; }
        public string Path { get; set; }
    }

    public class FoldersRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Domain { get; set; }
        public string Host { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public string User { get; set; }
    }

    public class GetAllPathHashMoviesRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class GetAllPathHashTvShowsEpisodeRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class PathHashMediaRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public ButtonType ButtonType { get; set; }
        public Guid Id { get; set; }
    }

    public class RemoveListOfMediaScasErrorRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public List<MediaScas> MediaScas { get; set; }
    }

    public class RemoveMediasRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public Guid[] CurrentActiveMenus { get; set; }
        public string[] PathArray { get; set; }
    }

    public class ScanDemoTrailersRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public NewDemoTrailer[] ScannedDemoTrailers { get; set; }
    }

    public class ScanMediasRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int PreviewTotalMedias { get; set; }
        public NewMedia[] ScannedMedias { get; set; }
    }

    public class ScanStreamingRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class ScasMediaErrorListRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }

    public class ServerMountRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Host { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public string UserName { get; set; }
    }

    public class ShareFolderRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public Folder Folder { get; set; }
    }

    public class SharedFoldersRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Password { get; set; }
        public string Path { get; set; }
        public string Username { get; set; }
        public string Workgroup { get; set; }
    }

    public class StartTaskRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
        public TaskType TaskType { get; set; }
    }

    public class TaskListRequest : ICollectionRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Collection { get; set; }
    }

    public class TestCredentialRequest : IRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public FolderInfo FolderInfo { get; set; }
        public string Password { get; set; }
        public string Username { get; set; }
    }
}
