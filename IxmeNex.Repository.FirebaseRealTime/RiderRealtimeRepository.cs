/*
 * Stores and reads rider location records in one Firebase Realtime Database node through the
 * Firebase.Database client library. Every method that touches the database builds its own
 * FirebaseClient, whose token factory returns the caller's idToken, so no connection or auth state
 * lives on the instance between calls. Create methods post records under server-generated push
 * keys, which makes the rider Id an ordinary field rather than the key. Update and delete
 * therefore download the whole node and match on Id to recover the push key. Reads filter through
 * OrderBy/EqualTo on stored property names and copy each hit into a fresh object.
 */
using System;
using Firebase.Database;
using Firebase.Database.Query;
using IxteNex.RealtimeRepository;
using IxteNex.RealtimeDataModel;
using Firebase.Database.Offline;
using System.Linq;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxmeNex.Repository.FirebaseRealTime
{
    public class RiderRealtimeRepository : IRiderRealtimeRepository
    {
        private const string Url = "https://rider-tracking-rtdb.example/";
        /// <summary>
        /// Every record lives as a direct child of this node, and every method in the class reads
        /// or writes under it.
        /// </summary>
        private const string ChildName = "RealtimeRiders";

        private string lblMessage;

        /// <summary>
        /// Posts are awaited one at a time, so a failure partway through throws after the earlier
        /// riders are already stored. The input list is returned as given, without the generated
        /// keys.
        /// </summary>
        public async Task<IEnumerable<RiderRealtimeData>> CreateMultipleAsync(List<RiderRealtimeData> model,string idToken)
        {


            FirebaseClient client = new FirebaseClient(
                  Url,
                  new FirebaseOptions
                  {
                      AuthTokenAsyncFactory = () => Task.FromResult(idToken)
                  });


            // Posts each rider as CreateAsync does, under its own new push key.
            foreach (var item in model)
                await client.Child(ChildName).PostAsync(item);

            return model;
        }

      

        /// <summary>
        /// Copies the twelve properties into a new object before posting. Posting the same Id twice
        /// creates two records, and UpdateAsync and DeleteAsync then act only on the first one they
        /// find.
        /// </summary>
        public async Task <RiderRealtimeData> CreateAsync(RiderRealtimeData model, string idToken)
        {

 

            FirebaseClient client = new FirebaseClient(
                  Url,
                  new FirebaseOptions
                  {
                      AuthTokenAsyncFactory = () => FromResult(idToken)
                  });


            // PostAsync makes the database generate a new push key. That key is not returned, so
            // callers can later locate the record only by its Id field.
            await client
           .Child(ChildName)
            .PostAsync(new RiderRealtimeData()
            {
                Id = model.Id,
                DeviceToken = model.DeviceToken,
                Latitude = model.Latitude,
                Longitude = model.Longitude,
                TransportType =model.TransportType,
                AdministrativeLevel1 = model.AdministrativeLevel1,
                OnAJob = model.OnAJob,
                TransportColor = model.TransportColor,
                VehicleRegNumber = model.VehicleRegNumber,
                UserName = model.UserName,
                ProfilePhoto = model.ProfilePhoto,
                PhoneNumber = model.PhoneNumber

            });

            return model;
        }

        /// <summary>
        /// Wraps the token in a completed task, as AuthTokenAsyncFactory requires. The same token
        /// is sent for the client's whole lifetime, with no refresh.
        /// </summary>
        private static Task<string> FromResult(string idToken)
        {
            return Task.FromResult(idToken);
        }

        public async Task<RiderRealtimeData> UpdateAsync(RiderRealtimeData model, string idToken)
        {

            FirebaseClient client = new FirebaseClient(
                  Url,
                  new FirebaseOptions
                  {
                      AuthTokenAsyncFactory = () => Task.FromResult(idToken)
                  });

            // Downloads every record under the node and filters by Id on the client, so the cost
            // grows with the node's size, not with the number of matches.
            var toUpdate = (await client
              .Child(ChildName)
              .OnceAsync<RiderRealtimeData>()).Where(a => a.Object.Id == model.Id).FirstOrDefault();

            // When no record has this Id, nothing is written and the model is still returned, so a
            // caller cannot tell an update from a miss.
            if (toUpdate != null)
            {

                // PutAsync replaces the whole value at the found push key with the copied
                // properties rather than merging fields.
                await client.Child(ChildName).Child(toUpdate.Key)
                     .PutAsync(new RiderRealtimeData()
                     {
                         Id = model.Id,
                         DeviceToken = model.DeviceToken,
                         Latitude = model.Latitude,
                         Longitude = model.Longitude,
                         TransportType = model.TransportType,
                         AdministrativeLevel1 = model.AdministrativeLevel1,
                         OnAJob = model.OnAJob,
                         TransportColor = model.TransportColor,
                         VehicleRegNumber = model.VehicleRegNumber,
                         UserName = model.UserName,
                         ProfilePhoto = model.ProfilePhoto,
                         PhoneNumber = model.PhoneNumber

                     });


            }

            return model;

        }

        public void GetbyOrderId(RiderRealtimeData model, string idtoken)
        {
            throw new NotSupportedException();
        }

        public async Task<IEnumerable<RiderRealtimeData>> GetAllAsync(RiderRealtimeData model, string idToken)
        {

            FirebaseClient client = new FirebaseClient(
                  Url,
                  new FirebaseOptions
                  {
                      AuthTokenAsyncFactory = () => FromResult(idToken)
                  });

            // Only model.AdministrativeLevel1 is used as the filter. The string passed to OrderBy
            // is the property name as stored in the database, not the C# name. For example, a
            // rider stored with that field set to the queried region is returned, while all others
            // are not.
            return (await client
              .Child(ChildName)
              .OrderBy("administrative_level_1")
              .EqualTo(model.AdministrativeLevel1)
              .OnceAsync<RiderRealtimeData>()).Select(item => new RiderRealtimeData()
              {
                  Id = item.Object.Id,
                  DeviceToken = item.Object.DeviceToken,
                  Latitude = item.Object.Latitude,
                  Longitude = item.Object.Longitude,
                  TransportType = item.Object.TransportType,
                  AdministrativeLevel1 = item.Object.AdministrativeLevel1,
                  OnAJob = item.Object.OnAJob,
                  TransportColor = item.Object.TransportColor,
                  VehicleRegNumber = item.Object.VehicleRegNumber,
                  UserName = item.Object.UserName,
                  ProfilePhoto = item.Object.ProfilePhoto,
                  PhoneNumber = item.Object.PhoneNumber
              }).ToList();


        }

        public Task<IEnumerable<RiderRealtimeData>> GetById(RiderRealtimeData model, string idtoken)
        {
            throw new NotSupportedException();
        }

        public async Task<RiderRealtimeData> GetAsync(RiderRealtimeData model, string idToken)
        {

            FirebaseClient client = new FirebaseClient(
                  Url,
                  new FirebaseOptions
                  {
                      AuthTokenAsyncFactory = () => FromResult(idToken)
                  });

              // Unlike UpdateAsync and DeleteAsync, this filters on the stored "id" field in the
              // query itself rather than scanning the whole node. If several records share the Id,
              // only the first result is used.
              var rider = (await client
                 .Child(ChildName)
                 .OrderBy("id")
                 .EqualTo(model.Id)
                 .OnceAsync<RiderRealtimeData>()).FirstOrDefault();

            if (rider == null)
            {
                // A missing rider yields null rather than an exception.
                return null;
            }

            return new RiderRealtimeData()
            {
                Id = rider.Object.Id,
                DeviceToken = rider.Object.DeviceToken,
                Latitude = rider.Object.Latitude,
                Longitude = rider.Object.Longitude,
                TransportType = rider.Object.TransportType,
                AdministrativeLevel1 = rider.Object.AdministrativeLevel1,
                OnAJob = rider.Object.OnAJob,
                TransportColor = rider.Object.TransportColor,
                VehicleRegNumber = rider.Object.VehicleRegNumber,
                UserName = rider.Object.UserName,
                ProfilePhoto = rider.Object.ProfilePhoto,
                PhoneNumber = rider.Object.PhoneNumber
            };

        }


        public async Task DeleteAsync(RiderRealtimeData model, string idToken)
        {


            FirebaseClient client = new FirebaseClient(
               Url,
               new FirebaseOptions
               {
                   AuthTokenAsyncFactory = () => FromResult(idToken)
               });

            // Uses the same full-node scan as UpdateAsync to turn the rider Id into its push key.
            var toDelete = (await client
               .Child(ChildName)
               .OnceAsync<RiderRealtimeData>()).Where(a => a.Object.Id == model.Id).FirstOrDefault();

            if (toDelete != null)
            {
                // Removes only the first matching record; any duplicates with the same Id remain.
                await client.Child(ChildName).Child(toDelete.Key).DeleteAsync();
            }




        }

        /// <summary>
        /// The repository keeps no client between calls, so there is nothing held at the class
        /// level for Dispose to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
