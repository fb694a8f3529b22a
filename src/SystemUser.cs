/*
 * Base user profile with default answers: a fixed name, an empty UID, ID 0, no friends and sign-in
 * hooks that do nothing. Instance lazily creates one shared object, a SteamUser when the Steam API
 * is initialized and a plain SystemUser otherwise.
 */
using System;
using UnityEngine;
using SHSteam;

public class SystemUser
{
    private static SystemUser instance;

    public static SystemUser Instance
    {
        get
        {
            if (instance == null)
            {

                // The choice is made once, on first access; a later change in API state does not
                // replace the instance.
                instance = SHSteamAPI.Initialized ? new SteamUser() : new SystemUser();
            }
            return instance;
        }
    }

    public delegate void OnSignInDelegate(bool result);
    public bool RequireLoad = true;

    public virtual string GetName()
    {
        return name;
    }

    public virtual string GetUID()
    {
        return "";
    }

    public virtual UInt64 GetID()
    {
        return 0;
    }

    public string name = "Gamer Tag";

    public static OnSignInDelegate OnSignInResult = null;

    public virtual string[] GetFriends(int count)
    {
        // Callers get null here, not an empty array.
        return null;
    }

    public virtual bool CheckIfUserController(uint id)
    {
        return true;
    }

    public virtual void OnUserChange()
    {
    }

    public virtual void OnUserSignIn(int id = 0)
    {
    }

    public virtual void OnSignOutStarted(int id = 0, IntPtr ptr = new IntPtr())
    {
    }

    public virtual void OnUserSingOut(int id = 0)
    {
    }

    public virtual void SetNewUser(int userid)
    {
    }

    public virtual void AccoutPicker(OnSignInDelegate OnSignInResult)
    {
    }

    public static bool StorageIsReady = true;

}
