/*
 * Groups an open DBA handle with its image-size flag and internal database name.
 */
using Structure;

namespace Dial.PlugIns.Standard.Offline.Model;

    public class DbaRepository
    {
        public DBA Dba { get; set; }

        public bool UseReducedImages { get; set; }

        public string DatabaseInternalName { get; set; } = string.Empty;
    }
