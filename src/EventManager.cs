/*
 * Static hooks for entering and leaving the title, menu and gameplay and for pausing or unpausing.
 * Every hook body is empty, so calling one has no effect.
 */
using System;
using UnityEngine;

[Serializable]
public class EventManager : MonoBehaviour
{
    public EventManager ()
    {
    }

    public static void OnEnterTitle ()
    {
    }

    public static void OnEnterMenu ()
    {
    }

    public static void OnExitMenu ()
    {
    }

    public static void OnEnterGameplay ()
    {
    }

    public static void OnExitGameplay ()
    {
    }

    public static void OnPause ()
    {
    }

    public static void OnUnpause ()
    {
    }
}
