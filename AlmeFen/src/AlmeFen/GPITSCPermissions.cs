/*
 * Declares the permission group and its administrator permission type, which EPiServer registers
 * through the PermissionTypes attribute and which the connector controller's AuthorizePermission
 * names.
 */
using EPiServer.DataAnnotations;
using EPiServer.Security;

namespace AlmeFen
{
    [PermissionTypes]
    public static class GPITSCPermissions
    {
        public const string GroupName = "GPI_SOLVOFEN_Group";
        static GPITSCPermissions()
        {
            Administrator = new PermissionType(GroupName, "GPI_SOLVOFEN_Administrators");
        }
        public static PermissionType Administrator { get; private set; }
    }
}
