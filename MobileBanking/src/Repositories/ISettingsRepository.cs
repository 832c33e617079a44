using System;
using System.Threading.Tasks;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public interface ISettingsRepository
    {
        bool Exists();
        Settings Get();
        void Add(Settings settings);
        Task AddAsync(Settings settings);
        void Update(Settings settings);
        Task UpdateAsync(Settings settings);
        Task UpdateAsync(byte[] loginImage, DateTime loginImageDate);
        Task AddOrUpdateAsync(Settings settings);
    }
}
