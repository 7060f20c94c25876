// Stands in for the maker's separate API library (Rvolution.Api.Common): written from its callers in src/.
// NAS statistics and tokens.
using System.Collections.Generic;

namespace Rvolution.Api.Common.NAS
{
    public class AutoripHistory
    {
        public long DateTimeTicks { get; set; }
        public string DriveLetter { get; set; }
        public string ErrorCode { get; set; }
        public string FileName { get; set; }
    }

    public class DiskInfo
    {
        public int HardDiskNumber { get; set; }
        public int Health { get; set; }
    }

    public class PartitionInfo
    {
        public string Drive { get; set; }
        public long FreeSpace { get; set; }
        public long TotalSpace { get; set; }
    }

    public class RipsInProgress
    {
        public string DriveLetter { get; set; }
        public string FileName { get; set; }
        public long LastUpdateUTCTicks { get; set; }
        public double Progress { get; set; }
        public string ProgressMessage { get; set; }
        public string ResultMessage { get; set; }
    }

    public class StatNasLog
    {
        public DiskInfo[] DiskInfos { get; set; }
        public string Hostname { get; set; }
        public PartitionInfo[] Partitions { get; set; }
        public List<RipsInProgress> Rips { get; set; }
    }
}
