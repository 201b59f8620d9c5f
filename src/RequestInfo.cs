using System;
using UnityEngine;

[Serializable]
public class RequestInfo : MonoBehaviour
{
	public object id;

	public object sender;
}
