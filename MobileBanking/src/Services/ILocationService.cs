using System.Collections.Generic;
using System.Threading.Tasks;
using HomeBanking.Api.Models.Client.Entity;
using Xamarin.Forms.Maps;
using DbPosition = MobileBanking.Models.Entity.Position;

namespace MobileBanking.Services
{
    public interface ILocationService
    {
        DbPosition GetLastKnownPosition();
        Task<Position> GetCurrentPositionAsync();
        Task<List<ClientLocation>> GetLocationsAsync(double latitude, double longitude, double radius);
        ClientLocation GetLocationDetails(int index);
    }
}
