using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public interface IPositionRepository
    {
        Position GetLast();
        void Update(double latitude, double longitude);
    }
}
