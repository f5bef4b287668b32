public static class PermissionsManager
{
    /// <summary>
    /// Answers a request for the device's permissions: whether they were allowed.
    /// </summary>
    public static System.Action<bool> PermissionsRequestReturned;
}
