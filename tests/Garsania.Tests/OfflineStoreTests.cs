// The offline store's rules that the shift jobs rest on, through DBConnection.
using System.Linq;
using System.Threading.Tasks;
using Garsania.LocalDB;
using Garsania.LocalDB.Tables;
using Xunit;

namespace Garsania.Tests
{
    public class OfflineStoreTests
    {
        [Fact]
        public async Task AddingAnAppointmentAgainUpdatesItsRow()
        {
            var store = DBConnection.DefaultManager;
            await store.AddNewAppointment(new AppointmentInfo { AppointmentId = "apt-501", FromDate = "2026-12-13", ToDate = "2026-12-13", StartTime = "09:00:00", EndTime = "10:00:00", Status = "Scheduled" });
            // A second add with the same AppointmentId updates the first row instead of adding
            // another.
            await store.AddNewAppointment(new AppointmentInfo { AppointmentId = "apt-501", FromDate = "2026-12-13", ToDate = "2026-12-13", StartTime = "09:00:00", EndTime = "10:00:00", Status = "Completed" });

            // Appointments are looked up by FromDate, in yyyy-MM-dd.
            var rows = (await store.GetOfflineAppointment("2026-12-13")).Where(row => row.AppointmentId == "apt-501").ToList();

            Assert.Single(rows);
            Assert.Equal("Completed", rows[0].Status);
        }

        [Fact]
        public async Task GettingWithNoMatchGivesAnEmptyList()
        {
            var rows = await DBConnection.DefaultManager.GetCheckedIn("no-such-appointment");

            // No match gives an empty list, not null.
            Assert.NotNull(rows);
            Assert.Empty(rows);
        }
    }
}
