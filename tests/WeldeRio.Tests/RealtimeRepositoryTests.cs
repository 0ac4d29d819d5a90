/*
 * Exercises the realtime order repository against its store: two orders that share a fresh order
 * number are created, listed by that number, updated by Id and read back by barcode. A second
 * repository instance follows one order through GetbyOrderId, and the test checks that the
 * caller's object picks up stored changes until that instance is disposed. The last steps cover
 * updates, lookups and deletes for ids that do not exist.
 */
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
        public async Task OrdersAreFetchedByNumberAndUpdatedByTheirId()
        {
            var orders = new OrderRealtimeRepository();
            // A new Guid per run keeps these records apart from any left by earlier runs, so
            // GetAllAsync by this number sees only the two orders made here.
            var number = Guid.NewGuid().ToString();
            // Only the first order sets Distance, so the check after the listing shows that an
            // optional field survives the round trip.
            var first = new TemporaryOrder { Id = number + "-1", OrderNumber = number, SenderId = "s" + number, BarcodeId = "b1" + number, OrderStatus = "Pending", Distance = "5000" };
            var second = new TemporaryOrder { Id = number + "-2", OrderNumber = number, SenderId = "s" + number, BarcodeId = "b2" + number, OrderStatus = "Pending" };
            await orders.CreateAsync(first, "token");
            await orders.CreateAsync(second, "token");

            // Sorting by Id makes the check independent of the order GetAllAsync returns rows in;
            // the suffix "-1" sorts before "-2".
            var byNumber = (await orders.GetAllAsync(new TemporaryOrder { OrderNumber = number }, "token")).OrderBy(o => o.Id).ToList();
            Assert.Equal(new[] { first.Id, second.Id }, byNumber.Select(o => o.Id));
            Assert.Equal("5000", byNumber[0].Distance);

            var followed = new TemporaryOrder { Id = first.Id };
            var follower = new OrderRealtimeRepository();
            // The call is not awaited; the test relies on it updating the followed object in place
            // when the stored order changes.
            follower.GetbyOrderId(followed, "token");
            first.OrderStatus = "Started";
            await orders.UpdateAsync(first, "token");
            // The lookup goes by BarcodeId, so the update made by Id must reach the record that
            // the barcode finds.
            Assert.Equal("Started", (await orders.GetAsync(new TemporaryOrder { BarcodeId = first.BarcodeId }, "token")).OrderStatus);
            // The second order shares the order number but not the Id, so updating the first must
            // leave it at Pending.
            Assert.Equal("Pending", (await orders.GetAsync(new TemporaryOrder { BarcodeId = second.BarcodeId }, "token")).OrderStatus);
            Assert.Equal("Started", followed.OrderStatus);

            // Once its repository is disposed, the followed order no longer changes.
            follower.Dispose();
            first.OrderStatus = "Completed";
            await orders.UpdateAsync(first, "token");
            Assert.Equal("Started", followed.OrderStatus);

            // A missing order: the update writes nothing and says so, the lookup is null, the delete does nothing.
            Assert.Null(await orders.UpdateAsync(new TemporaryOrder { Id = "missing" + number }, "token"));
            Assert.Null(await orders.GetAsync(new TemporaryOrder { BarcodeId = "missing" + number }, "token"));
            await orders.DeleteAsync(new TemporaryOrder { BarcodeId = "missing" + number }, "token");
            await orders.DeleteAsync(second, "token");
            // After the second order is deleted, listing by the shared number returns only the
            // first order's Id.
            Assert.Equal(new[] { first.Id }, (await orders.GetAllAsync(new TemporaryOrder { OrderNumber = number }, "token")).Select(o => o.Id));
        }
    }
}
