// Stand-in for Plugin.Permissions: asks the user on the stand-in screen and remembers each answer.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using DeviceScreen;
using AndroidPermission = Android.Content.PM.Permission;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, Contacts, Storage, Phone }

    public enum PermissionStatus { Unknown, Denied, Granted }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static PermissionsImplementation Current => PermissionsImplementation.Current;
    }

    public class PermissionsImplementation
    {
        private readonly Dictionary<string, PermissionStatus> answers = new Dictionary<string, PermissionStatus>();

        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();

        private static string Name(Permission permission) => "android.permission." + (permission == Permission.Location ? "ACCESS_FINE_LOCATION"
            : permission == Permission.Contacts ? "READ_CONTACTS" : permission == Permission.Storage ? "READ_EXTERNAL_STORAGE" : "CALL_PHONE");

        private PermissionStatus Status(Permission permission)
        {
            lock (answers) return answers.TryGetValue(Name(permission), out var status) ? status : PermissionStatus.Unknown;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(Status(permission));

        /// <summary>Asks the user for each permission not yet granted.</summary>
        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
            {
                if (Status(permission) != PermissionStatus.Granted)
                {
                    var answer = await Screen.Ask($"Allow access to {permission}?", "Allow", "Deny");
                    OnRequestPermissionsResult(0, new[] { Name(permission) },
                        new[] { answer == "Allow" ? AndroidPermission.Granted : AndroidPermission.Denied });
                }
                result[permission] = Status(permission);
            }
            return result;
        }

        /// <summary>Records the user's answers to a permission request.</summary>
        public void OnRequestPermissionsResult(int requestCode, string[] permissions, AndroidPermission[] grantResults)
        {
            lock (answers)
                for (int i = 0; i < permissions.Length && i < grantResults.Length; i++)
                    answers[permissions[i]] = grantResults[i] == AndroidPermission.Granted ? PermissionStatus.Granted : PermissionStatus.Denied;
        }

        public bool OpenAppSettings()
        {
            Screen.Notice("App settings");
            return true;
        }
    }
}
