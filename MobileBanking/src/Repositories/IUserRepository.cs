using System;
using System.Threading.Tasks;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public interface IUserRepository
    {
        void AddOrUpdate(User user);
        Task AddOrUpdateAsync(User user);
        Task<User> GetByUsernameAsync(string username);
        Task<User> GetByIdAsync(Guid id);
        User GetLast();
    }
}
