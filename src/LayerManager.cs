/*
 * Caches the UI layer's index once at Awake for other code.
 */
using UnityEngine;

public class LayerManager : SingletonMonoBehaviour<LayerManager>
{
    public int _uiLayer { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        _uiLayer = LayerMask.NameToLayer("UI");
    }
}
