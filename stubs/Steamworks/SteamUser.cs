// Stand-in for Steamworks.NET's SteamUser, SteamFriends and SteamUtils: the one local user (named after the account
// on this machine), who has no friends, playing the Steamworks test app (or the id in steam_appid.txt).
using System;
using System.IO;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            return new CSteamID(76561197960265728UL + (uint)Environment.UserName.GetHashCode() % 1000000u);
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return Environment.UserName; }
        public static bool HasFriend(CSteamID id, EFriendFlags flags) { return false; }
        public static int GetFriendCount(EFriendFlags flags) { return 0; }
        public static CSteamID GetFriendByIndex(int index, EFriendFlags flags) { return CSteamID.Nil; }
        public static string GetFriendPersonaName(CSteamID id) { return id == SteamUser.GetSteamID() ? GetPersonaName() : ""; }
    }

    public static class SteamUtils
    {
        public static AppId_t GetAppID()
        {
            uint id;
            if (File.Exists("steam_appid.txt") && uint.TryParse(File.ReadAllText("steam_appid.txt").Trim(), out id)) return new AppId_t(id);
            return new AppId_t(480);
        }
    }
}
