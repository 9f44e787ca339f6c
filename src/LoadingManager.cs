using System.Collections;
using UnityEngine;

/// <summary>
/// The loading scene: once GameManager has finished loading it, loads the scene and delegate that
/// LoadLevel stored for it.
/// </summary>
public class LoadingManager : SingletonMonoBehaviour<LoadingManager>
{
    private IEnumerator Start()
    {
        while (SingletonMonoBehaviour<GameManager>.Instance._isLoading)
            yield return null;
        SingletonMonoBehaviour<GameManager>.Instance.LoadLevel(SingletonMonoBehaviour<GameManager>.Instance._loadingSceneName, SingletonMonoBehaviour<GameManager>.Instance._loadingDelegate);
    }
}
