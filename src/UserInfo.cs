/*
 * One user row filled by SocialHelper.GetUser; each field holds a string or null.
 */
using System;

[Serializable]
public class UserInfo
{
	public object id;

	public object firstName;

	public object lastName;

	public object score;
}
