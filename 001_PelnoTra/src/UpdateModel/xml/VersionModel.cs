using System;
using System.Collections.Generic;

namespace UpdateModel.xml
{
    /// <summary>
    /// One step of resources on the server: from one version to the next, the package to fetch
    /// (ResourceUrl, Md5, FileSize) and the map file listing its files (Map_url, Map_md5). State
    /// is the flow's mark: -1 to fetch, 0 not needed, 1 fetched.
    /// </summary>
    public class VersionModel : IComparable<VersionModel>
    {
        public string FromVersion = string.Empty;
        public string ToVersion = string.Empty;
        public string ResourceUrl = string.Empty;
        public string Md5 = string.Empty;
        public string FileSize = "0";
        public string Map_url = string.Empty;
        public string Map_md5 = string.Empty;
        public int State = 0;

        /// <summary>
        /// Steps sort by their start version, so a walk from the local version meets them in
        /// order.
        /// </summary>
        public int CompareTo(VersionModel other)
        {
            if (other == null)
            {
                return 1;
            }
            return string.CompareOrdinal(FromVersion, other.FromVersion);
        }
    }

    /// <summary>
    /// One update flow (normal or test): the app version and where to get the app, and the steps
    /// of base resources and of patches.
    /// </summary>
    public class DataModel
    {
        public string AppVersion = string.Empty;
        public string ClientUrl = string.Empty;
        public string BigAppVersion = string.Empty;
        public string SmallAppVersion = string.Empty;
        public List<VersionModel> VersionModelBaseList = new List<VersionModel>();
        public List<VersionModel> VersionModelPatchList = new List<VersionModel>();
    }
}
