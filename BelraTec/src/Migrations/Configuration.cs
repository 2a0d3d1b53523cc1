/*
 * Migration settings for OICaseContext that let Entity Framework update the schema to match the
 * model automatically.
 */
using System.Data.Entity.Migrations;

namespace BelraTec.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<OICaseContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
        }

        protected override void Seed(OICaseContext context)
        {
        }
    }
}
