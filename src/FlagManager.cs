/*
 * Sets a static instance in Awake and raises OnStartRace for any subscribers when StartRace is
 * called.
 */
using System;
using UnityEngine;

public class FlagManager : MonoBehaviour
{
    public static FlagManager Instance;
    public event Action OnStartRace;

    private void Awake()
    {
        Instance = this;
    }

    public void StartRace()
    {
        OnStartRace?.Invoke();
    }
}
