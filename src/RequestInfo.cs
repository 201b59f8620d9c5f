/*
 * One incoming request row; SocialHelper.GetRequest fills id and sender with strings or null.
 */
using System;
using UnityEngine;

[Serializable]
public class RequestInfo
{
	public object id;

	public object sender;
}
