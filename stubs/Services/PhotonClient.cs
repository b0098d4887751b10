// Stand-in for the live multiplayer client (Photon): it never connects, so there is never an
// opponent, no opponent picture and no bet; the game stays single-player.
using UnityEngine;

public class PhotonClient : Singleton<PhotonClient>
{
    public string APlayerID = string.Empty;
    public string APlayerFBPUrl = string.Empty;
    public int MPBetAmount;

    void Awake()
    {
        Singleton<PhotonClient>.Me = this;
    }
}
