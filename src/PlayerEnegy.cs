/*
 * Serializable holder for an inspector-assigned array of UISprite references.
 */
using UnityEngine;

[System.Serializable]
public class PlayerEnegy { 
	public UISprite[] enegySprite;
}
