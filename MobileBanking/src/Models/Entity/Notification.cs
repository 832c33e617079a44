/*
 * SQLite entity whose only column, RevisionId, is also its primary key.
 */
using System;
using SQLite;

namespace MobileBanking.Models.Entity
{
    public class Notification
    {
        [PrimaryKey]
        public String RevisionId { get; set; }
        public Notification()
        {

        }
        public Notification(String revisionId)
        {
            RevisionId = revisionId;
        }
    }
}
