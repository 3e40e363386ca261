/*
 * Holds one setting as a type, a name and an on/off status.
 */
using System;

namespace TalriTra.SqliteModel
{
    public class ConfigLocal
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public bool Status { get; set; }
    }
}
