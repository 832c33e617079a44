using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;

namespace BraroFen
{
    /// <summary>The member's saved bill payees.</summary>
    public class DbBillPayment
    {
        private readonly SQLiteAsyncConnection BillPaymentDb;

        public DbBillPayment(string dbPath)
        {
            BillPaymentDb = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            BillPaymentDb.CreateTableAsync<MyBillPayees>().Wait();
        }

        public Task<List<MyBillPayees>> GetAllItemsAsync() => BillPaymentDb.Table<MyBillPayees>().ToListAsync();

        /// <summary>Adds a new payee or updates a stored one (Id set); yields the rows written.</summary>
        public int SavePayeeDetails(MyBillPayees payee) =>
            (payee.Id != 0 ? BillPaymentDb.UpdateAsync(payee) : BillPaymentDb.InsertAsync(payee)).Result;

        public Task<int> DeletePayeeItemAsync(MyBillPayees payee) => BillPaymentDb.DeleteAsync(payee);
    }
}
