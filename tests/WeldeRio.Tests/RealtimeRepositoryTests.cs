using System;
using System.Linq;
using System.Threading.Tasks;
using IxmeNex.Repository.FirebaseRealTime;
using IxteNex.RealtimeDataModel;
using Xunit;

namespace WeldeRio.Tests
{
    public class RealtimeRepositoryTests
    {
        [Fact]
        public async Task RiderIsCreatedMovedFoundByRegionAndDeleted()
        {
            var riders = new RiderRealtimeRepository();
            var id = Guid.NewGuid().ToString();
            var region = "Ikeja " + id;
            await riders.CreateAsync(new RiderRealtimeData { Id = id, Latitude = "", Longitude = "", UserName = "Ada", PhoneNumber = "0801" }, id);
            Assert.Equal("0801", (await riders.GetAsync(new RiderRealtimeData { Id = id }, id)).PhoneNumber);

            await riders.UpdateAsync(new RiderRealtimeData { Id = id, Latitude = "6.6", Longitude = "3.3", AdministrativeLevel1 = region, OnAJob = true }, id);
            var found = Assert.Single(await riders.GetAllAsync(new RiderRealtimeData { AdministrativeLevel1 = region }, id));
            Assert.Equal((id, "6.6", "3.3", true), (found.Id, found.Latitude, found.Longitude, found.OnAJob));

            await riders.DeleteAsync(new RiderRealtimeData { Id = id }, id);
            Assert.Null(await riders.GetAsync(new RiderRealtimeData { Id = id }, id));
            Assert.Empty(await riders.GetAllAsync(new RiderRealtimeData { AdministrativeLevel1 = region }, id));
        }

        [Fact]
        public async Task OrdersAreFetchedByNumberAndSenderUpdatedAndMissedQuietly()
        {
            var orders = new OrderRealtimeRepository();
            var number = Guid.NewGuid().ToString();
            var first = new TemporaryOrder { Id = number + "-1", OrderNumber = number, SenderId = "s" + number, BarcodeId = "b1" + number, OrderStatus = "Pending", Distance = "5000" };
            var second = new TemporaryOrder { Id = number + "-2", OrderNumber = number, SenderId = "s" + number, BarcodeId = "b2" + number, OrderStatus = "Pending" };
            await orders.CreateAsync(first, "token");
            await orders.CreateAsync(second, "token");

            var byNumber = (await orders.GetAllAsync(new TemporaryOrder { OrderNumber = number }, "token")).OrderBy(o => o.Id).ToList();
            Assert.Equal(new[] { first.Id, second.Id }, byNumber.Select(o => o.Id));
            Assert.Equal("5000", byNumber[0].Distance);
            Assert.Equal(2, (await orders.GetById(new TemporaryOrder { SenderId = "s" + number }, "token")).Count());

            first.OrderStatus = "Started";
            await orders.UpdateAsync(first, "token");
            Assert.Equal("Started", (await orders.GetAsync(new TemporaryOrder { BarcodeId = first.BarcodeId }, "token")).OrderStatus);
            Assert.Equal("Pending", (await orders.GetAsync(new TemporaryOrder { BarcodeId = second.BarcodeId }, "token")).OrderStatus);

            await orders.DeleteAsync(first, "token");
            Assert.Null(await orders.GetAsync(first, "token"));
            await orders.DeleteAsync(first, "token");
            Assert.Single(await orders.GetAllAsync(first, "token"));
        }
    }
}
