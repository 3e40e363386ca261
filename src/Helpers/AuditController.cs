using System;
using TalriTra.DB;

namespace TalriTra.Helpers
{
    /// <summary>
    /// The activity log of the multi-user stock take: each step is kept in the local database and
    /// sent to the back end (AuditDataPOST) with a submitted count.
    /// </summary>
    public static class AuditController
    {
        /// <summary>
        /// One logged step: the module, what happened, the count session and who did it.
        /// </summary>
        public class AuditMobile
        {
            public string Module { get; set; }
            public string Activity { get; set; }
            public string UniqueId { get; set; }
            public string UserId { get; set; }
            public string LocCode { get; set; }
            public DateTime LogDate { get; set; }
        }

        public static void AuditLog(string module, string activity, string uniqueId = "")
        {
            LordaliaLocalDB.Instance.InsertAuditLocalData(new AuditMobile
            {
                Module = module,
                Activity = activity,
                UniqueId = uniqueId,
                UserId = LordaliaLocalDB.UserId,
                LocCode = LordaliaLocalDB.Tenantdata?.LocCode,
                LogDate = DateTime.Now
            });
        }
    }
}
