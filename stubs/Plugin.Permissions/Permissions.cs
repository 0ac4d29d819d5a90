// Stand-in for Plugin.Permissions (runtime permission checks and requests).
// Every permission has the status a caller sets in CrossPermissions.Status (Granted unless set
// otherwise); CrossPermissions.ShowRationale answers whether the platform asks for a rationale.
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Location
    }

    public enum PermissionStatus
    {
        Granted
    }
}

namespace Plugin.Permissions
{
    public abstract class BasePermission
    {
        protected BasePermission(Permission permission) => Permission = permission;

        public Permission Permission { get; }
    }

    public class LocationPermission : BasePermission
    {
        public LocationPermission() : base(Permission.Location) { }
    }

    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public static PermissionStatus Status { get; set; } = PermissionStatus.Granted;

        public static bool ShowRationale { get; set; }

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(Status);

        public Task<PermissionStatus> RequestPermissionAsync<T>() where T : BasePermission, new() => Task.FromResult(Status);

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(ShowRationale);
    }
}
