// Stand-in for Plugin.Permissions: the phone grants every permission the app asks for.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Phone
    }

    public enum PermissionStatus
    {
        Granted
    }
}

namespace Plugin.Permissions
{
    public sealed class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        /// <summary>
        /// This stub grants every permission without asking, whereas the plugin can also report a
        /// denied permission.
        /// </summary>
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
            Task.FromResult(permissions.ToDictionary(p => p, p => PermissionStatus.Granted));
    }
}
