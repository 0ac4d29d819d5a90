/*
 * Runs the AWS-backed repositories against live tables and a document store and checks what each
 * write leaves behind. Each test builds its repository from the one shared AWSConfiguration and
 * writes records under fresh GUID keys, then reads them back by id or owner. The earnings and
 * rider-list tests pin down how an update merges list entries. The customer and order tests cover
 * create, find, update and delete, card masking, and failed or conditional writes. The promotion
 * test checks that an uploaded banner comes back byte for byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Amazon.DynamoDBv2.Model;
using IxmeNex.Repository.AWS;
using IxteNex.Delivery;
using IxteNex.Monies;
using IxteNex.Orders;
using IxteNex.Promotion;
using IxteNex.Users;
using Xunit;

namespace WeldeRio.Tests
{
    /// <summary>
    /// The AWS repositories on dynalite and s3rver; run after `source stubs/start`.
    /// </summary>
    public class AwsRepositoryTests
    {
        /// <summary>
        /// Shared by every test in the class; each repository below is constructed from it.
        /// </summary>
        static readonly AWSConfiguration Aws = new AWSConfiguration();

        /// <summary>
        /// A fresh key per call keeps each test's records apart from those of other tests and
        /// earlier runs against the same tables.
        /// </summary>
        static string NewId() => Guid.NewGuid().ToString();

        [Fact]
        public async Task EarningsAreAppendedListedByOwnerAndDeleted()
        {
            var repository = new EarningsRepository(Aws);
            // Kept as a Guid because DeleteAsync takes one, while the other calls take its string
            // form.
            var id = Guid.NewGuid();
            var ownerId = NewId();
            // No record yet: the first update starts the owner's earnings.
            await repository.UpdateAsync(new Earnings
            {
                Id = id.ToString(), OwnerId = ownerId, BusinessRegisteredName = "Shop",
                EarningDetailsList = new List<EarningDetails> { new EarningDetails { Earning = "500", DateEarned = "2024-05-06" } }
            });
            // Same Id and owner, so this second update goes into the one record; its 700 lands
            // after the stored 500 instead of replacing it.
            await repository.UpdateAsync(new Earnings
            {
                Id = id.ToString(), OwnerId = ownerId, BusinessRegisteredName = "Shop",
                EarningDetailsList = new List<EarningDetails> { new EarningDetails { Earning = "700", DateEarned = "2024-05-07" } }
            });

            // Assert.Single proves that the two updates made one record for the owner, not two.
            var earnings = Assert.Single(await repository.GetAllAsync(ownerId));
            Assert.Equal(new[] { "500", "700" }, earnings.EarningDetailsList.Select(e => e.Earning));
            // Sent back with the stored details and a new one, only the new one is added.
            earnings.EarningDetailsList.Add(new EarningDetails { Earning = "900", DateEarned = "2024-05-08" });
            // Had the stored entries been appended again, the list would read 500, 700, 500, 700,
            // 900; the check below expects exactly three.
            await repository.UpdateAsync(earnings);
            Assert.Equal(new[] { "500", "700", "900" }, (await repository.FindByID(id.ToString())).EarningDetailsList.Select(e => e.Earning));

            // True means a record was removed; afterwards the owner has nothing to list.
            Assert.True(await repository.DeleteAsync(id));
            Assert.Empty(await repository.GetAllAsync(ownerId));

            // Created without details, the record takes an update without them, then one with them.
            await repository.CreateAsync(new Earnings { Id = id.ToString(), OwnerId = ownerId });
            // The list is null both in the stored record and in this update; the next update then
            // starts the list with its single entry.
            await repository.UpdateAsync(new Earnings { Id = id.ToString(), OwnerId = ownerId, BusinessRegisteredName = "Shop" });
            await repository.UpdateAsync(new Earnings
            {
                Id = id.ToString(), OwnerId = ownerId, BusinessRegisteredName = "Shop",
                EarningDetailsList = new List<EarningDetails> { new EarningDetails { Earning = "100", DateEarned = "2024-05-09" } }
            });
            // One entry after a create and two updates shows that the update without details added
            // nothing.
            Assert.Equal("100", Assert.Single((await repository.FindByID(id.ToString())).EarningDetailsList).Earning);
        }

        [Fact]
        public async Task OwnerIsFoundWithoutABusinessPhoneAndListsEachRiderOnce()
        {
            var owners = new BusinessOwnerRepository(Aws);
            var id = NewId();
            // BusinessPhoneNumber is left unset here, and FindByID must still build the owner and
            // return the fields that were given.
            await owners.CreateAsync(new BusinessOwners { Id = id, UserType = UserTypes.BusinessOwners, NumberOfRiders = 3, BusinessRegisteredName = "Rides", WebLink = "https://rides.test" });
            var owner = await owners.FindByID(id);
            Assert.Equal((3, "Rides", "https://rides.test"), (owner.NumberOfRiders, owner.BusinessRegisteredName, owner.WebLink));
            // An id that was never written answers null rather than throwing.
            Assert.Null(await owners.FindByID(NewId()));

            // A list created empty takes a rider; sent back whole with a new one, it adds only that one.
            var riders = new BusinessOwnerRidersRepository(Aws);
            // The riders differ only in RiderId, so order and count are checked on that field
            // alone.
            RiderDetails Rider(string riderId) => new RiderDetails { RiderId = riderId, RiderFirstName = "Bola", RiderLastName = "Ade", RiderPhone = "0801", RiderPhoto = "p.jpg", RiderActive = "No" };
            // Starts with a null RiderDetailsList, which the first update fills with r1.
            await riders.CreateAsync(new BusinessOwnerDrivers { Id = id });
            await riders.UpdateAsync(new BusinessOwnerDrivers { Id = id, RiderDetailsList = new List<RiderDetails> { Rider("r1") } });
            var list = await riders.FindByID(id);
            list.RiderDetailsList.Add(Rider("r2"));
            // The list sent back holds r1 and r2; the stored result must hold r1 once, followed by
            // r2.
            await riders.UpdateAsync(list);
            Assert.Equal(new[] { "r1", "r2" }, (await riders.FindByID(id)).RiderDetailsList.Select(r => r.RiderId));
        }

        [Fact]
        public async Task CustomerIsCreatedFoundUpdatedAndDeleted()
        {
            var repository = new CustomerRepository(Aws);
            var id = Guid.NewGuid();
            // A fixed UTC instant, so that the value can be compared exactly after the later
            // updates.
            var created = new DateTimeOffset(2024, 5, 6, 7, 8, 9, TimeSpan.Zero);
            await repository.CreateAsync(new Customer
            {
                Id = id.ToString(), FullName = "Dayo Obi", EmailAddress = "dayo@mail.test", City = "Ibadan", CreationDateTime = created,
                UserType = UserTypes.Customer, CustomerType = IxteNex.CustomerType.Agent,
                ShippingAddress = new Address { Country = "Nigeria", HouseNumber = "4", LocalGovernmentArea = "Ibadan North", Street = "Ring Road", State = "Oyo" },
                CardDetails = new IxteNex.Payments.CardDetails { NameOnCard = "Dayo Obi", Number = "5399123456781234", ExpiryMonth = "09", ExpiryYear = "2027", Cvv = "123" }
            });

            // The card is kept without its security code and with its number masked.
            var customer = await repository.FindByID(id.ToString());
            // The number keeps only its last four digits behind asterisks, so 5399123456781234
            // reads as twelve asterisks and 1234, and Cvv comes back null.
            Assert.Equal(("Dayo Obi", "Ibadan", UserTypes.Customer, IxteNex.CustomerType.Agent, "Ring Road", "************1234", null),
                (customer.FullName, customer.City, customer.UserType, customer.CustomerType, customer.ShippingAddress.Street, customer.CardDetails.Number, customer.CardDetails.Cvv));

            // Each customer's documents sit in their own folder, whoever shares the name.
            var document = AppDriver.TempFile("id.png", "dayo's id");
            await repository.UploadDocuments(customer, new[] { document });
            // Another Id with the same FullName uploads a file of the same name; the download by
            // the first Id's key must still give the first content.
            await repository.UploadDocuments(new Customer { Id = NewId(), FullName = "Dayo Obi" }, new[] { AppDriver.TempFile("id.png", "another's id") });
            // The document key is the customer Id, then /documents/, then the file name.
            Assert.Equal(File.ReadAllBytes(document), await repository.DownloadDocument(id + "/documents/id.png"));

            customer.PhoneNumber = "+2348000000000";
            customer.ShippingAddress.Street = "Dugbe Road";
            // A new card with no expiry goes through the same masking: 4111222233334444 is stored
            // as twelve asterisks and 4444, and its Cvv is dropped.
            customer.CardDetails = new IxteNex.Payments.CardDetails { NameOnCard = "Dayo Obi", Number = "4111222233334444", Cvv = "456" };
            await repository.UpdateAsync(customer);
            // GetAllAsync is called with the customer's own id and returns just that customer.
            var updated = Assert.Single(await repository.GetAllAsync(id.ToString()));
            Assert.Equal(("+2348000000000", IxteNex.CustomerType.Agent, "Dugbe Road", "Oyo", "Dayo Obi", "************4444", null),
                (updated.PhoneNumber, updated.CustomerType, updated.ShippingAddress.Street, updated.ShippingAddress.State, updated.CardDetails.NameOnCard, updated.CardDetails.Number, updated.CardDetails.Cvv));
            // CreationDateTime survives the update even though the object sent was the one read
            // back by FindByID.
            Assert.Equal(created, updated.CreationDateTime);
            updated.City = "Kano";
            // This record was read back with its card already masked; updating it again still
            // keeps the creation time.
            await repository.UpdateAsync(updated);
            var again = await repository.FindByID(id.ToString());
            Assert.Equal(("Kano", created), (again.City, again.CreationDateTime));

            // Deleting twice answers true, then false once nothing is left; in between, neither
            // lookup finds the customer.
            Assert.True(await repository.DeleteAsync(id));
            Assert.Empty(await repository.GetAllAsync(id.ToString()));
            Assert.Null(await repository.FindByID(id.ToString()));
            Assert.False(await repository.DeleteAsync(id));
        }

        [Fact]
        public async Task PromotionKeepsItsBanner()
        {
            var repository = new PromotionsRepository(Aws);
            var id = NewId();
            var banner = AppDriver.TempFile("banner.png", "banner bytes");
            var promotion = new Promotions
            {
                Id = id, PromoName = "Summer " + id, Banner = ("summer " + id) + "/documents/banner.png"
            };
            // The banner is uploaded before the promotion record that points at it is written.
            await repository.UploadDocuments(promotion, new[] { banner });
            await repository.CreateAsync(promotion);
            // Stored without its optional fields, it is found all the same.
            var stored = await repository.FindByID(id);
            // PromoCode, PromoExpiryDate and PromoLink were never set and come back null.
            Assert.Equal((promotion.PromoName, null, null, null), (stored.PromoName, stored.PromoCode, stored.PromoExpiryDate, stored.PromoLink));
            Assert.Null(await repository.FindByID(NewId()));

            promotion.PromoCode = "SUN10";
            promotion.PromoDiscount = "10";
            // The update adds PromoCode and PromoDiscount; Banner must come through unchanged.
            await repository.UpdateAsync(promotion);

            var found = await repository.FindByID(id);
            Assert.Equal(("SUN10", "10", promotion.Banner), (found.PromoCode, found.PromoDiscount, found.Banner));
            Assert.Equal(File.ReadAllBytes(banner), await repository.DownloadDocument(found.Banner));
        }

        [Fact]
        public async Task OrderIsCreatedFoundUpdatedAndConditionallyUpdated()
        {
            var repository = new OrderRepository(Aws);
            var customerId = NewId();
            // Stored with a +01:00 offset; DateTimeOffset equality compares the instant, so the
            // read-back value must be that same moment.
            var created = new DateTimeOffset(2024, 5, 6, 14, 30, 0, TimeSpan.FromHours(1));
            var order = new Order
            {
                CustomerId = customerId, OrderNumber = 1001, BarcodeId = "B-1", ServiceCharge = 10M, CreationDateTime = created,
                SenderInfo = new DeliveryInfo { Name = "Ada", PhoneNumber = "1", Street = "Broad St", LandmarkOrHouseDetails = "Blue gate", Latitude = "6.45", Longitude = "3.39", BarcodeId = "B-1", ItemDescription = "Box" },
                ReceiverInfo = new List<DeliveryInfo>
                {
                    new DeliveryInfo { Name = "Bola", PhoneNumber = "2", Street = "Marina", LandmarkOrHouseDetails = "Shop 4", Latitude = "6.44", Longitude = "3.40", BarcodeId = "R-1", ItemDescription = "Shoes" },
                    new DeliveryInfo { Name = "Chidi", PhoneNumber = "3", Street = "Allen", Latitude = "6.60", Longitude = "3.35", BarcodeId = "R-2", ItemDescription = "Phone" }
                },
                RiderInfo = new Rider { Id = "rider-1" }
            };
            await repository.CreateAsync(order);
            // CreateAsync gives the order a new Id and sets it on the object passed in.
            Assert.NotEqual(Guid.Empty, order.Id);

            var found = await repository.FindByID(order.Id.ToString());
            // OrderNumber is compared as a long, hence 1001L.
            Assert.Equal((order.Id, customerId, "Blue gate", "Box", "rider-1", created, 1001L),
                (found.Id, found.CustomerId, found.SenderInfo.LandmarkOrHouseDetails, found.SenderInfo.ItemDescription, found.RiderInfo.Id, found.CreationDateTime, found.OrderNumber));
            // Chidi was given no LandmarkOrHouseDetails, so the second receiver comes back with
            // null there, in the order the receivers were given.
            Assert.Equal(new[] { "Shop 4", null }, found.ReceiverInfo.Select(r => r.LandmarkOrHouseDetails));
            Assert.Equal("6.60", found.ReceiverInfo[1].Latitude);

            Assert.Null(await repository.FindByID(NewId()));

            // An update that fails is told, and writes nothing.
            found.Status = DeliveryStatus.Completed;
            // ReceiverInfo is set to null here, and that is what makes the update fail; the
            // Completed status set just before must not be stored.
            var receivers = found.ReceiverInfo;
            found.ReceiverInfo = null;
            await Assert.ThrowsAnyAsync<Exception>(() => repository.UpdateAsync(found));
            var kept = await repository.FindByID(order.Id.ToString());
            // The stored order still shows Ongoing, the status it had without one being set at
            // creation, and both receivers.
            Assert.Equal((DeliveryStatus.Ongoing, 2), (kept.Status, kept.ReceiverInfo.Count));
            found.ReceiverInfo = receivers;
            found.CompletionDateTime = created.AddHours(2);
            // R-2 is removed before the update and only R-1 is stored, so an update replaces the
            // receiver list instead of merging it as earnings do.
            found.ReceiverInfo.RemoveAt(1);
            await repository.UpdateAsync(found);
            var updated = await repository.FindByID(order.Id.ToString());
            Assert.Equal((DeliveryStatus.Completed, created.AddHours(2)), (updated.Status, updated.CompletionDateTime));
            Assert.Equal("R-1", Assert.Single(updated.ReceiverInfo).BarcodeId);

            // The order number changes only while the service charge is 10.00.
            await repository.UpdateItemConditionallyAsync(new Order { Id = order.Id, OrderNumber = 2002 });
            Assert.Equal(2002L, (await repository.FindByID(order.Id.ToString())).OrderNumber);
            var other = new Order { CustomerId = customerId, OrderNumber = 3003, ServiceCharge = 5M };
            await repository.CreateAsync(other);
            // Stored with ServiceCharge 5, this order fails the condition, so DynamoDB throws
            // ConditionalCheckFailedException and 3003 stays.
            await Assert.ThrowsAsync<ConditionalCheckFailedException>(() => repository.UpdateItemConditionallyAsync(new Order { Id = other.Id, OrderNumber = 4004 }));
            Assert.Equal(3003L, (await repository.FindByID(other.Id.ToString())).OrderNumber);

            var orders = await repository.FetchAsync(customerId);
            // Sorted before comparing, because FetchAsync does not promise an order.
            Assert.Equal(new[] { 2002L, 3003L }, orders.Select(o => o.OrderNumber).OrderBy(n => n));
        }
    }
}
