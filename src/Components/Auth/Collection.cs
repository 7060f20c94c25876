/*
 * Represents a named collection in the auth flow. From builds one from a CollectionInfo result;
 * ToString returns the alias.
 */
using System;
using Rvolution.Api.Common.Results;

namespace Assets.Scripts.Components.Auth
{
    public class Collection
    {
        public string Id { get; set; }

        public string Alias { get; set; }

        public CollectionInitType Type { get; set; }

        public bool NeedToCheckPotentialNasFolders { get; set; }

        public override string ToString()
        {
            return Alias;
        }
        /// <summary>
        /// Copies CollectionInfo.Collection into Id, always marks the result Initialized, and
        /// leaves NeedToCheckPotentialNasFolders false.
        /// </summary>
        public static Collection From(CollectionInfo collection)
        {
            return new Collection
            {
                Alias = collection.Alias,
                Id = collection.Collection,
                Type = CollectionInitType.Initialized
            };
        }
    }
}
