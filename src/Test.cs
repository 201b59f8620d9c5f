/*
 * Loads config, sets a fixed own id and two friend ids, then requests the top 10 friends with an
 * empty completion callback.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Test : MonoBehaviour
{
    public virtual void Start()
    {
        DataManager.LoadConfig();

        SocialManager.meId="1000000001";
		SocialManager.friendIds.Add("1000000002");
		SocialManager.friendIds.Add("1000000003");
		SocialHelper.GetTopFriend(new CallableAction(Succeeded), 10);
    }

    public virtual void Succeeded()
    {
    }

    public virtual void Main()
    {
    }
}
