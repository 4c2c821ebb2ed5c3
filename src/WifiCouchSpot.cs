/*
 * Seats at most one customer on this spot and settles them when a timer runs out. While the router
 * works they pay the spot's price with a money effect and coin sound, and while it is failing they
 * leave unpaid with a sneak sound. The router subscription is made in Start, the game-stop
 * subscription in Awake, and both are removed in OnDestroy.
 */
using UnityEngine;

public class WifiCouchSpot : MonoBehaviour
{
    WifiRouter router;

    public int depth_offset;

    CustomerWifi customer;

    TimeTrigger trigger_customer_normal_exit;
    TimeTrigger trigger_customer_angry_exit;
    bool is_router_failing;
    int price;

    void Awake()
    {
        // A seated customer leaves through the normal timer while the router works and through the
        // angry timer while it fails, and SitCustomer resets both timers.
        trigger_customer_normal_exit = new TimeTrigger(15, 15);
        trigger_customer_angry_exit = new TimeTrigger(5, 5);
        GenericLogic.onGameStop += OnGameStop;
    }

    void Start()
    {
        // The price comes from the WifiData on the parent spot's FabData, the same source the
        // router reads fail_chance from.
        WifiData data = transform.parent.GetComponent<ObjectSpot.ObjectSpotChild>().spot.FabData.GetComponent<WifiData>();
        price = data.price;
        // The router is found by the "spot-router" key, and its status events keep
        // is_router_failing current.
        router = WorldIso.instance.GetObject("spot-router").GetComponent<WifiRouter>();
        router.onStatusChange += OnRouterStatusChange;
    }

    void OnDestroy()
    {
        router.onStatusChange -= OnRouterStatusChange;
        GenericLogic.onGameStop -= OnGameStop;
    }

    void OnGameStop(string code)
    {
        // A "timeout" stop settles the remaining customer after one second, and any other stop
        // code settles them at once.
        if (code == "timeout")
        {
            Invoke("LeftoverCollect", 1);
        }
        else
        {
            LeftoverCollect();
        }
    }

    void LeftoverCollect()
    {
        // The customer is paid unless the router is failing at this moment.
        ExitCustomer(is_router_failing);
    }

    void Update()
    {
        float dt = Time.deltaTime;

        UpdateExit(dt);
    }

    void UpdateExit(float dt) 
    {
        // Timers don't advance while the game is stopped or the seat is empty.
        if (!GameLogic.instance.IsRunning)
        {
            return;
        }
        if (customer == null)
        {
            return;
        }
        // Only the timer that matches the router state advances, and the other keeps its progress
        // until the next SitCustomer reset.
        if (is_router_failing)
        {
            if (trigger_customer_angry_exit.Update(dt))
            {
                ExitCustomer(true);
            }            
        }
        else
        {
            if (trigger_customer_normal_exit.Update(dt))
            {
                ExitCustomer(false);
            }            
        }
    }

    public bool IsSitAvailable()
    {
        return customer == null;
    }

    public void SitCustomer(CustomerWifi c)
    {
        customer = c;

        // The customer is drawn at the parent sprite's sorting order plus depth_offset, so order
        // 10 with an offset of 2 gives 12.
        customer.GetComponentInChildren<ObjectDepthChildGaf>().UpdateOrder(transform.parent.GetComponent<SpriteRenderer>().sortingOrder + depth_offset);
        customer.DoWifiIntro();

        customer.transform.SetParent(transform, false);

        // The router state is applied at seating because OnRouterStatusChange only fires when the
        // state changes.
        customer.SetAngry(is_router_failing);

        trigger_customer_angry_exit.Reset();
        trigger_customer_normal_exit.Reset();
    }

    /// <summary>
    /// This refuses seating while the router fails, unlike IsSitAvailable, which only checks for an
    /// empty seat.
    /// </summary>
    public bool CanSit()
    {
        return !is_router_failing;
    }

    void ExitCustomer(bool is_angry)
    {
        // The guard makes repeat calls, such as a late LeftoverCollect, do nothing.
        if (customer == null)
        {
            return;
        }

        customer.Exit();
        customer = null;
        
        if (is_angry)
        {
            SoundManager.instance.PlayFx("custo-sneak");
        }
        else
        {
            GameLogic.instance.CollectOther(price);
            // The effect appears 25 units above the sum of this spot's and its parent's local
            // positions.
            Vector2 effect_pos = (Vector2)transform.parent.localPosition + (Vector2)transform.localPosition + new Vector2(0, 25);
            EffectsManager.instance.AddEffectWithParameters(EnumConfig.EffectId.Money, new Parameters().AddInt("money", price), effect_pos);

            SoundManager.instance.PlayFx("coin-charge");
        }
    }

    void OnRouterStatusChange(bool is_failing)
    {
        is_router_failing = is_failing;

        if (customer != null)
        {
            customer.SetAngry(is_failing);
        }
    }
}
