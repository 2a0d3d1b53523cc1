/*
 * Entity Framework entity for one case, holding its scans in the Scans collection along with
 * creation and modification times.
 */
namespace BelraTec
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity;
    
    public class OICase
    {
        public OICase()
        {
            // Scans has a private setter, so starting with an empty list gives each newly built
            // case a non-null collection to add to.
            this.Scans = new System.Collections.Generic.List<CaseScan>();
        }

        [Key]
        public int Id { get; set; }
        public string CaseID { get; set; }
        public string CaseDBFile { get; set; }
        public virtual System.Collections.Generic.List<CaseScan> Scans { get; private set; }
        public string CaseImagePath { get; set; }

        public System.DateTime DateCreated { get; set; }
        public System.DateTime DateModified { get; set; }
    }
}
