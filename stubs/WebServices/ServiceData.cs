// Part of ServiceHost, the loopback host of the replacement web services: the one data file that
// the host was started with, read by each service into its own DataSet.
using System.Data;

namespace ServiceHost
{
    /// <summary>
    /// The data file of this host. Each service keeps its own in-memory DataSet, filled once from
    /// the file; nothing is written back, so each start begins from the file.
    /// </summary>
    public static class ServiceData
    {
        /// <summary>
        /// Full path of the data file, set by the host in the hosted application domain before the
        /// first request.
        /// </summary>
        public static string FilePath;

        /// <summary>
        /// Reads the data file into a DataSet. Only the tables and columns that the DataSet
        /// declares are read; the other tables of the file belong to other services. The file's
        /// elements have no XML namespace, so a typed DataSet's namespace is set aside while
        /// reading (otherwise nothing would match).
        /// </summary>
        public static void Fill(DataSet ds)
        {
            string dataSetNamespace = ds.Namespace;
            ds.Namespace = string.Empty;
            try
            {
                ds.ReadXml(FilePath, XmlReadMode.IgnoreSchema);
            }
            finally
            {
                ds.Namespace = dataSetNamespace;
            }
        }
    }
}
