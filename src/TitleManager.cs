using UnityEngine;

/// <summary>
/// The Title scene: checks the network, which reads the game info, and GameRun then loads the
/// lobby through LoadLobby.
/// </summary>
public class TitleManager : SingletonMonoBehaviour<TitleManager>
{
    private void Start()
    {
        SingletonMonoBehaviour<GameManager>.Instance.CheckNetworkForTitle();
    }

    public void LoadLobby()
    {
        SingletonMonoBehaviour<GameManager>.Instance.LoadLevel("InGame");
    }
}
