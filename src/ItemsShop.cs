/*
 * Runs a coin shop panel. Update follows the panel's UIButtonScaleOnEnablePanel visibility. When
 * the panel becomes visible, Update builds the item rows once with CreateListItems and keeps the
 * coin label current; when it is hidden, Update returns the rows to the object pool. Purchases
 * arrive through the static PurchaseItem, which forwards to the instance that last ran Awake.
 * PurchaseThisItem charges coins through PurchaseItems, unlocks or adds the item, backs up the
 * purchase and briefly shows a success or not-enough-coins panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemsShop : MonoBehaviour
{
    //-------------------
    //Editor Side Items
    //------------------
    //Shop item entry
    public GameObject shopListObject;
    /// <summary>
    /// Parent of the spawned rows; its own parent carries the UIDraggablePanel that CreateListItems
    /// may reset.
    /// </summary>
    public GameObject shopList;
    public GameObject panelItemPurchased;
    public GameObject panelNotEnoughCoins;
    public GameObject bumperTop;
    public GameObject bumperBottom;

    //--------------
    //Code Items
    //------------
    private UIButtonScaleOnEnablePanel uiBS;
    private UILabel _coinTotal;
    /// <summary>
    /// Set in Awake, and the static PurchaseItem uses it, so with several shops only the last one
    /// to wake receives purchases.
    /// </summary>
    private static ItemsShop mInstance;

    /// <summary>
    /// Non-consumable items are listed only until they are purchased; consumable items are always
    /// listed.
    /// </summary>
    public List<DataContracts.ShopItem> nonConsumableItems = new List<DataContracts.ShopItem>();
    public List<DataContracts.ShopItem> consumableItems = new List<DataContracts.ShopItem>();

    /// <summary>
    /// True means the list is to be built the next time the panel is visible; false means it is
    /// built and is to be torn down once the panel hides.
    /// </summary>
    private bool _createList = true;
    /// <summary>
    /// Setting this flag to true ends any feedback loop still running, so a new purchase replaces
    /// the current message. Each Show coroutine sets it back to false after its 0.1 s wait.
    /// </summary>
    private bool _hidePurchasePanel = true;

    public void Awake()
    {
        mInstance = this;
    }

    public void Start()
    {
        uiBS = transform.GetComponent<UIButtonScaleOnEnablePanel>();
        _coinTotal = (UILabel)transform.Find("Panel (Content)").Find("Label (Coins)").GetComponent(typeof(UILabel));
    }

    void Update()
    {
        if (uiBS.visible)
        {
            if (_createList)
            {
                StartCoroutine(CreateListItems());
                _createList = false;
            }

            _coinTotal.text = "COINS " + PurchaseItems.Coins;
        }
        else
        {
            if (!_createList)
            {
                // Each row's removal is scheduled with a 0.05 s delay instead of being destroyed
                // while the children are being enumerated.
                foreach (Transform item in shopList.transform)
                {
                    StartCoroutine(RemoveListItems(item, 0.05f));
                }
                _createList = true;
            }
        }
    }

    public static void PurchaseItem(string name)
    {
        mInstance.PurchaseThisItem(name);
    }

    private IEnumerator RemoveListItems(Transform t, float time)
    {
        yield return new WaitForSeconds(time);
        ObjectPoolManager.DestroyPooled(t.gameObject);
    }

    /// <summary>
    /// Syncs the purchased flags, waits until the old rows are gone, then spawns one pooled row per
    /// item, placed from the top downward.
    /// </summary>
    private IEnumerator CreateListItems()
    {
        UpdateNonConsumables();

        // Repeats the removal every 0.1 s until the list is empty, so new rows never mix with old
        // ones.
        while (shopList.transform.childCount > 0)
        {
            foreach (Transform t in shopList.transform)
            {
                StartCoroutine(RemoveListItems(t, 0.05f));
            }

            yield return new WaitForSeconds(0.1f);
        }

        Vector3 spawnPosition = shopList.transform.position;
        Vector3 localPos = new Vector3(0, 0, 0);

        // Unpurchased non-consumable items come first, followed by all consumable items in list
        // order.
        List<DataContracts.ShopItem> shopItems = new List<DataContracts.ShopItem>();

        foreach (var s in nonConsumableItems)
        {
            if (!s.purchased)
            {
                shopItems.Add(s);
            }
        }

        foreach (var s in consumableItems)
        {
            shopItems.Add(s);
        }

        foreach (var s in shopItems)
        {
            GameObject newItem = ObjectPoolManager.CreatePooled(shopListObject, spawnPosition, Quaternion.identity);
            newItem.name = "Item";
            
            //go through to set text and apply blocks to this new item menu
            Transform[] transforms = newItem.GetComponentsInChildren<Transform>();
            // Row parts are recognised by exact child names, and parts with other names are left
            // as they are.
            foreach (Transform t in transforms)
            {
                if (t.name == "PName")
                {
                    ((UILabel)t.GetComponent(typeof(UILabel))).text = s.displayName;
                    ((ToolTipShow)t.GetComponent(typeof(ToolTipShow))).functionName = "TooltipShop_" + s.name;
                }
                else if (t.name == "PPrice")
                {
                    ((UILabel)t.GetComponent(typeof(UILabel))).text = "BUY (" + s.cost.ToString() + ") Coins";
                }
                else if (t.name == "Button (Purchase)")
                {
                    ((UIButtonMessagePanelButton_ItemShop)t.GetComponent(typeof(UIButtonMessagePanelButton_ItemShop))).target = gameObject;
                    ((UIButtonMessagePanelButton_ItemShop)t.GetComponent(typeof(UIButtonMessagePanelButton_ItemShop))).sendString = s.name;
                }
                else if (t.name == "PowerUpMenuBlock")
                {
                    //Random spin
                    Vector3 torque = new Vector3(Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f), Random.Range(0.1f, 0.5f));
                    ((ConstantForce)t.GetComponent(typeof(ConstantForce))).torque = torque;


                    foreach (Transform trans in t)
                    {
                        ObjectPoolManager.DestroyPooled(trans.gameObject);
                    }

                    // The item's own object is copied from the pool under PowerUpMenuBlock at unit
                    // scale, after that block's previous children are returned to the pool.
                    GameObject child = ObjectPoolManager.CreatePooled(s.transform.gameObject, t.position, t.rotation);
                    child.transform.parent = t;
                    child.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    child.layer = 8;

                    // GetComponentsInChildren includes the copy's root, so every part ends up on
                    // PowerUpMenuBlock's layer.
                    Transform[] childrenTransforms = child.GetComponentsInChildren<Transform>();
                    foreach (Transform childTransform in childrenTransforms)
                        childTransform.gameObject.layer = t.gameObject.layer;

                    ((MenuBlockHandler)t.GetComponent(typeof(MenuBlockHandler))).bumperTop = bumperTop.transform;
                    ((MenuBlockHandler)t.GetComponent(typeof(MenuBlockHandler))).bumperBottom = bumperBottom.transform;
                    ((MenuBlockHandler)t.GetComponent(typeof(MenuBlockHandler))).uiScale = (UIButtonScaleOnEnablePanel)transform.GetComponent(typeof(UIButtonScaleOnEnablePanel));
                }
                else if (t.name == "Button (Cube)")
                {
                    ((ToolTipShow)t.GetComponent(typeof(ToolTipShow))).functionName = "TooltipShop_" + s.name;
                }
            }

            newItem.transform.parent = shopList.transform;
            newItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            newItem.transform.localPosition = localPos;
            // Each row sits 45 units below the one before it.
            localPos.y -= 45;

        }

        // Example: four rows leave localPos.y at -180, which gives pos 140; if the scroll parent's
        // local y is above 140, the draggable panel is reset back into range.
        float pos = localPos.y;
        pos = pos * -1 - 40;

        if (shopList.transform.parent.localPosition.y > pos)
        {
            ((UIDraggablePanel)shopList.transform.parent.GetComponent(typeof(UIDraggablePanel))).ResetPosition();
        }
    }

    /// <summary>
    /// Looks the name up in the non-consumable list first, then in the consumable list; an unknown
    /// name does nothing.
    /// </summary>
    private void PurchaseThisItem(string name)
    {
        DataContracts.ShopItem si = nonConsumableItems.Find(i => i.name == name);
        if (si == null)
        {
            si = consumableItems.Find(i => i.name == name);
        }

        if (si != null)
        {
            // Having exactly the item's cost in coins is enough to buy it.
            if (PurchaseItems.Coins >= si.cost)
            {
                PurchaseItems.RemoveCoins(si.cost);
                
                if (!si.consumable)
                {
                    // After the unlock, UpdateNonConsumables marks the item purchased, so the
                    // rebuilt list drops it; ButtonEvents.ButtonSetup on "Panel (Parent)" also
                    // reruns.
                    PurchaseItems.UnlockUnlockable(name);
                    StartCoroutine(CreateListItems());
                    StartCoroutine(((ButtonEvents)GameObject.Find("Panel (Parent)").GetComponent(typeof(ButtonEvents))).ButtonSetup());
                }
                else
                {
                    PurchaseItems.AddConsumable(name, 1);
                }

                //Back up to local storage
                PurchaseItems.AddItemToShopItemsBackup(new DataContracts.ShopBackup { Name = si.name, Cost = si.cost, Consumable = si.consumable, PurchaseCount = 1 });

                _hidePurchasePanel = true;
                StartCoroutine(ShowItemPurchasedPanel());
            }
            else
            {
                _hidePurchasePanel = true;
                StartCoroutine(ShowItemPurchaseFailedPanel());
            }
        }
    }

    /// <summary>
    /// Only ever sets purchased to true, for unlocked items whose names match a non-consumable
    /// entry.
    /// </summary>
    private void UpdateNonConsumables()
    {
        foreach (var u in PurchaseItems.UnlockableItems)
        {
            if (u.Unlocked)
            {
                DataContracts.ShopItem item = nonConsumableItems.Find(i => i.name == u.Name);
                if (item != null)
                {
                    item.purchased = true;
                }
            }
        }
    }

    /// <summary>
    /// Plays the coin sound, then moves the panel to a fixed show position. It stays there for up
    /// to one second of frame time, or until a newer purchase sets the flag, and then returns to
    /// where it was.
    /// </summary>
    private IEnumerator ShowItemPurchasedPanel()
    {
        GameObject.Find("GameCamPrefab").GetComponent<SoundController>().SoundCoins();
        yield return new WaitForSeconds(0.1f);
        _hidePurchasePanel = false;
        Vector3 showPos = new Vector3(0.0f, 170.0f, -1.1f);
        Vector3 hidePos = panelItemPurchased.transform.localPosition;
        panelItemPurchased.transform.localPosition = showPos;

        float time = 1.0f;
        while (time > 0.0f && !_hidePurchasePanel)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        panelItemPurchased.transform.localPosition = hidePos;
    }

    /// <summary>
    /// Same pattern as the success panel, but it plays the penalty sound and shows the
    /// not-enough-coins panel.
    /// </summary>
    private IEnumerator ShowItemPurchaseFailedPanel()
    {
        GameObject.Find("GameCamPrefab").GetComponent<SoundController>().SoundPenalizeGoal();
        yield return new WaitForSeconds(0.1f);
        _hidePurchasePanel = false;
        Vector3 showPos = new Vector3(0.0f, 170.0f, -1.1f);
        Vector3 hidePos = panelNotEnoughCoins.transform.localPosition;
        panelNotEnoughCoins.transform.localPosition = showPos;

        float time = 1.0f;
        while (time > 0.0f && !_hidePurchasePanel)
        {
            time -= Time.deltaTime;
            yield return null;
        }

        panelNotEnoughCoins.transform.localPosition = hidePos;
    }
}
