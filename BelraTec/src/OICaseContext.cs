using System;
using System.Data.Entity;

namespace BelraTec
{
    /// <summary>
    /// DbContext for OIMS case data
    /// </summary>
    public class OICaseContext : DbContext
    {
        public DbSet<OICase> Cases { get; set; }
        public DbSet<CaseScan> Scans { get; set; }

        /// <summary>
        /// The name is passed to DbContext, which treats it as a connection-string name or database
        /// name.
        /// </summary>
        public OICaseContext(String sDBName) : base(sDBName) { }
    }
}
