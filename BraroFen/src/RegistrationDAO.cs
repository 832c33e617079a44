using System.Threading.Tasks;
using SQLite;

namespace BraroFen
{
    /// <summary>
    /// A member's registration as stored on the device and sent in the MConnect header. Password
    /// holds the AES-encrypted value.
    /// </summary>
    public class RegistrationDet
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Memberid { get; set; }
        public string NationalID { get; set; }
        public string DriverPermit { get; set; }
        public string Passport { get; set; }
        public string TaxNumber { get; set; }
        public string BirthCertificate { get; set; }
        public string Email { get; set; }
        public string VerificationCode { get; set; }
        public string GIAUsername { get; set; }
        public string GIAPassword { get; set; }
        public long Phonenumber { get; set; }
        public long RegistrationId { get; set; }
    }

    public class DbRegistration
    {
        private readonly SQLiteAsyncConnection RegistrationDb;

        public DbRegistration(string dbPath)
        {
            RegistrationDb = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            RegistrationDb.CreateTableAsync<RegistrationDet>().Wait();
        }

        // Each lookup yields the first matching row, or null when none matches.
        public Task<RegistrationDet> GetMemRegDetailsAsync(string username) =>
            RegistrationDb.Table<RegistrationDet>().Where(r => r.Username == username).FirstOrDefaultAsync();

        public Task<RegistrationDet> GetMemGIARegDetailsAsync(string giaUsername) =>
            RegistrationDb.Table<RegistrationDet>().Where(r => r.GIAUsername == giaUsername).FirstOrDefaultAsync();

        public Task<RegistrationDet> GetMemRegDetByAcNo(string memberId) =>
            RegistrationDb.Table<RegistrationDet>().Where(r => r.Memberid == memberId).FirstOrDefaultAsync();

        public Task<int> CheckIfRecsExist() => RegistrationDb.Table<RegistrationDet>().CountAsync();

        /// <summary>Blocks until the insert completes and yields the number of rows added.</summary>
        public int SaveMemberDetails(RegistrationDet registration) => RegistrationDb.InsertAsync(registration).Result;

        /// <summary>Writes the new values to the row whose ID the new record carries.</summary>
        public Task<int> UpdateMemberDetails(RegistrationDet registration, RegistrationDet registrationNew) =>
            RegistrationDb.UpdateAsync(registrationNew);

        public Task<int> DeleteItemAsync(RegistrationDet registration) => RegistrationDb.DeleteAsync(registration);
    }
}
