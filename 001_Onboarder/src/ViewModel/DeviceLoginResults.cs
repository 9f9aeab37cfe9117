/*
 * Lists the possible outcomes of an attempt to log in to a device.
 */
namespace Onboarder.ViewModel
{
    public enum DeviceLoginResults
    {
        NoUsersFound,
        UserCanceledDialog,
        LoggedInWithoutPassword,
        LogInWithoutPasswordFailed,
        LoggedInWithPassword
    }
}
