/*
 * Groups one profile slot's scene objects: container, name, picture, rank label, rank picture and
 * score.
 */
using System;
using UnityEngine;

[System.Serializable]
public class InviteProfile
{
	public GameObject ProfileObject;
	public GameObject ProfileTextObject;
	public GameObject ProfilePicObject;
	public GameObject ProfileRankObject;
	public GameObject ProfilePicRankObject;
	public GameObject ProfileScore;
}
