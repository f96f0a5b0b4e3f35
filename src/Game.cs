/*
 * Static references to the game scene's managers, filled in Awake by searching this object and its
 * children, inactive ones included. Only Awake writes them, so they hold whatever the most
 * recently awakened Game found. A manager that is not found leaves its property null.
 */
using FacilityManager;
using FacilityManager.Server;
using UnityEngine;

/// <summary>
/// Gives static access to the game scene's managers, found in this object's hierarchy.
/// </summary>
public class Game : MonoBehaviour
{
    public static GameSession Session { get; private set; }
    public static AnnouncmentManager Announcer { get; private set; }
    public static WarheadManager Warhead { get; private set; }
    public static PowerManager Power { get; private set; }
    public static RoomRegistry RoomRegistry { get; private set; }
    public static ItemManager Items { get; private set; }

    private void Awake()
    {
        Session = GetComponentInChildren<GameSession>(true);
        Announcer = GetComponentInChildren<AnnouncmentManager>(true);
        Warhead = GetComponentInChildren<WarheadManager>(true);
        Power = GetComponentInChildren<PowerManager>(true);
        RoomRegistry = GetComponentInChildren<RoomRegistry>(true);
        Items = GetComponentInChildren<ItemManager>(true);
    }
}
