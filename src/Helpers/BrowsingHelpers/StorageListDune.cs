/*
 * XmlSerializer mapping for a storage_list document whose storages element holds storage entries,
 * each with id, label, name and secondary_mount_path child elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.BrowsingHelpers
{
    [XmlRoot("storage_list")]
    public class StorageListDune
    {
        [XmlArray("storages")]
        [XmlArrayItem("storage")]
        public List<Storage> Storages { get; set; }
    }

    public class Storage
    {
        [XmlElement("id")]
        public string Id { get; set; }

        [XmlElement("label")]
        public string Label { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("secondary_mount_path")]
        public string SecondaryMountPath { get; set; }
    }
}
