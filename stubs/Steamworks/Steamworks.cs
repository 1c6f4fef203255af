// Stands in for Steamworks.NET and its SteamManager: no Steam client runs here, so Steam never initializes.
using System;

public static class SteamManager
{
    public static bool Initialized => false;
}

namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            throw new InvalidOperationException("Steam is not initialized: no Steam client runs here.");
        }
    }
}
