/*
 * Keeps a stored map position: GetLast seeds the table with the default search-area center when it
 * is empty, and Update overwrites the stored coordinates.
 */
using System.Linq;
using MobileBanking.Databases;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public class PositionRepository : BaseRepository, IPositionRepository
    {
        public PositionRepository(IDatabase database)
            : base(database)
        {
        }

        public Position GetLast()
        {
            var position = Connection.Table<Position>().FirstOrDefault();

            if (position == null)
            {
                position = new Position(WellKnownData.DefaultValues.SearchArea.Center.Latitude, WellKnownData.DefaultValues.SearchArea.Center.Longitude);
                Insert(position);
            }

            return position;
        }

        private void Insert(Position position)
        {
            Connection.Insert(position);
        }

        public void Update(double latitude, double longitude)
        {
            // There is no WHERE clause, so every row is updated; if the table is still empty
            // because GetLast has never run, nothing is saved.
            Connection.Execute(@"
				UPDATE Position
				SET Latitude = ?, Longitude = ?", latitude, longitude);
        }
    }
}
