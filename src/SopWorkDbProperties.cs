/*
 * Static, settable table prefixes and schema, plus a constant connection-string name, readable
 * anywhere without an instance.
 */
using Volo.Abp.Data;

namespace Jalrinix.SopWork
{
    public static class SopWorkDbProperties
    {
        public static string DbTablePrefix { get; set; } = "Sop_";
        public static string DbTableBase { get; set; } = "Base_";
        public static string DbSchema { get; set; } = null;
        public const string ConnectionStringName = "SopWork";
    }
}
