/*
 * Supplies the current user's ID, name and friend names from the Steamworks API.
 * SystemUser.Instance creates it when that API reports initialized.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Steamworks;


public class SteamUser : SystemUser 
{
    public override UInt64 GetID()
    {
        return Steamworks.SteamUser.GetSteamID().m_SteamID;
    }

    public SteamUser() : base()
    {

    }

    public override string GetName()
    {
        return Steamworks.SteamFriends.GetPersonaName();
    }

    public override string GetUID()
    {
        // Delegates to the base, which returns an empty string.
        return base.GetUID();
    }

    public override string[] GetFriends(int count)
    {
        // When the user's own ID is listed as an immediate friend, the base method runs and
        // returns null.
        if (SteamFriends.HasFriend(Steamworks.SteamUser.GetSteamID(), EFriendFlags.k_EFriendFlagImmediate))
        {
            return base.GetFriends(count);
        }
        else
        {
            int friendcount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
            // count caps the result: 50 friends with count 10 returns the names at friend indexes
            // 0 to 9.
            friendcount = (friendcount > count) ? count : friendcount;
            List<string> friends = new List<string>(friendcount);
            CSteamID steamid = Steamworks.SteamUser.GetSteamID();
            for (int i = 0; i < friendcount; ++i)
            {
                CSteamID friend = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
                string name = SteamFriends.GetFriendPersonaName(friend);

                friends.Add(name);
            }
            return friends.ToArray();
        }

    }

}
