/*
 * Entity Framework entity for one scan record; Id, marked [Key], is its database primary key.
 */
using System.ComponentModel.DataAnnotations;
namespace BelraTec
{
    public class CaseScan
    {
        [Key]
        public int Id { get; set; }

        public string ScanKey { get; set; }

        public string ScanID { get; set; }

        public string CaseID { get; set; }

        public string SwsFile { get; set; }

        public System.DateTime DateScanned { get; set; }

    }
}
