/*
 * Keeps client details (serial, version, logo) in a SQLite table through sqlite-net's async
 * connection. The constructor or CurrentDetailsDatabase opens the connection and waits until the
 * table exists, and this must happen before any read or write. GetCurrClientDetailsAsync returns
 * the first row, or null when the table is empty.
 */
using System;

using SQLite;

using System.Threading.Tasks;

using System.Linq;

namespace BraroFen
{
    public class CurrentClientDet
    {
        /// <summary>
        /// SQLite assigns this key on insert; update and delete find their row by it.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int UserID { get; set; }

        public string CurrentClientSerial { get; set; }

        public string CurrentClientVersion { get; set; }
        public string CurrentClientLogo { get; set; }
    }
    public class DbCurrentClient
    {
        private SQLiteAsyncConnection CurrentClientDb;
        public DbCurrentClient(string dbPath)
        {

            CurrentClientDb = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);

            CurrentClientDb.CreateTableAsync<CurrentClientDet>().Wait();
        }

        public void CurrentDetailsDatabase(string dbPath)
        {
            CurrentClientDb = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            CurrentClientDb.CreateTableAsync<CurrentClientDet>().Wait();
        }

        public Task<CurrentClientDet> GetCurrClientDetailsAsync()
        {
            return CurrentClientDb.Table<CurrentClientDet>().FirstOrDefaultAsync();
        }


        public int SaveCurrentClientDetails(CurrentClientDet userAddDet)
        {
            int returnVal = 0;
            try
            {

                // Result blocks the caller until the insert finishes and yields sqlite-net's count
                // of rows added.
                returnVal = CurrentClientDb.InsertAsync(userAddDet).Result;

            }
            catch (System.Exception E)
            {
                E.ToString();
                returnVal = CurrentClientDb.InsertAsync(userAddDet).Result;
            }
            return returnVal;
        }

        public Task<int> UpdateCurrentClientDetails(CurrentClientDet userAddDet, CurrentClientDet userAddDetNew)
        {
            // UpdateAsync matches by primary key, so copying UserID makes the new values overwrite
            // the old record's row.
            userAddDetNew.UserID = userAddDet.UserID;
            return CurrentClientDb.UpdateAsync(userAddDetNew);
        }

        public Task<int> DeleteCurrentClientDetails(CurrentClientDet userAddDet)
        {
            return CurrentClientDb.DeleteAsync(userAddDet);
        }
    }
}
