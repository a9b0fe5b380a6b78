/*
 * Keeps one persistent coin UI, built from a Resources prefab on first access, that owns the coin
 * bar and the token shop. In any state but Visible, the bar peeks in whenever the coin value
 * changes. It slides out again once BAR_PEEK_INOUT_INTERVAL seconds of scaled game time pass
 * without another update. Visible holds the bar on screen.
 */
using UnityEngine;
using Galretix.Framework.Util;

public class CoinUISystem : MonoBehaviour
{
    const string prefabPath = "Prefabs/UI/CoinUISystem";

    const float BAR_PEEK_INOUT_INTERVAL = 2.3f;

    static CoinUISystem instance;

    public static CoinUISystem Instance
    {
        get
        {
            if (CoinUISystem.instance == null)
            {
                // The clone's Awake registers it as the instance, so later reads return the stored
                // object.
                GameObject clone = (GameObject)GameObject.Instantiate(Resources.Load(prefabPath));
                return clone.GetComponent<CoinUISystem>();
            }

            return CoinUISystem.instance;
        }
    }

    [SerializeField]
    private TokenBar bar;

    [SerializeField]
    private TokenShop shop;

    [SerializeField]
    private Canvas canvas;

    CoinBarVisibilityState barVisibilityState = CoinBarVisibilityState.Dynamic;
    float lastCoinUpdateTime = 0f;

    void Awake()
    {
        // A second copy, such as one placed in a loaded scene, destroys itself so only the first
        // survives scene changes.
        if (CoinUISystem.instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        CoinUISystem.instance = this;
        DontDestroyOnLoad(this.gameObject);

        this.bar.Init(Singleton<RewardSystem>.Instance.LastInvalidatedCoinsCount);
        this.shop.Init();
    }

    void OnDestroy()
    {
        if (CoinUISystem.instance == this)
        {
            instance = null;
        }
    }

    public void ShowShop()
    {
        this.shop.Show(null);
    }

    public void SetCoinBarVisibility(CoinBarVisibilityState state)
    {
        if (this.barVisibilityState != state)
        {
            // Only Visible shows the bar; every other state hides it, and nothing is called when
            // the state is unchanged.
            switch (state)
            {
                case CoinBarVisibilityState.Visible:
                    this.bar.TransitionIn(false);
                    break;
                default:
                    this.bar.TransitionOut(false);
                    break;
            }
        }

        this.barVisibilityState = state;
    }

    public void SetCoinValue(int value, System.Action onCompleteCallback = null)
    {
        this.bar.TransitionIn(false);
        this.bar.SetValue(value, onCompleteCallback);

        this.lastCoinUpdateTime = Time.time;
    }

    public void ResetCoinValue(int value)
    {
        // Unlike SetCoinValue, this neither shows the bar nor restarts the hide timer.
        this.bar.SetValue(value);
    }

    void Update()
    {
        if (this.barVisibilityState == CoinBarVisibilityState.Visible)
        {
            return;
        }

        if (Time.time - this.lastCoinUpdateTime >= BAR_PEEK_INOUT_INTERVAL)
        {
            this.bar.TransitionOut(false);
        }
    }
}
