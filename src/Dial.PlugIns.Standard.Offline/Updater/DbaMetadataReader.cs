using Dial.Catalogues.UpdateDetection;
using Structure;
using System;
using System.Data;

namespace Dial.PlugIns.Standard.Offline.Updater;

    /// <summary>
    /// Implementation of <see cref="IDatabaseMetadataReader"/> for reading the metadata of a offline catalogue.
    /// </summary>
    public class DbaMetadataReader : IDatabaseMetadataReader
    {
        private DBA _dba;

        public DbaMetadataReader(DBA dba)
        {
            _dba = dba;
        }

        /// <summary>
        /// Returns the database update timestamp of the offline catalogue.
        /// </summary>
        /// <returns>The update timestamp of the current offline catalogue.</returns>
        public long GetTimestamp()
        {
            // Opens the connection only if it is closed.
            if (_dba.State == ConnectionState.Closed)
            {
                _dba.OpenDBConnection();
            }

            long returnValue = Convert.ToInt64(_dba.GetDatabaseStatus("DBTimestamp", false));
            // The connection is closed after the read even if it was already open before the call.
            _dba.CloseDBConnection();

            return returnValue;
        }
    }

    /// <summary>
    /// Always reports timestamp 0.
    /// </summary>
    public class NullMetadataReader : IDatabaseMetadataReader
    {
        public long GetTimestamp()
        {
            return 0;
        }
    }
