/*
 * Drives the shop popup. Three tab buttons each reveal one of the diamond, gold or extra panels.
 * Each purchase button runs a popup... method that reads the item name and price from Text labels
 * under Back/<panel>/Labels, checks a CPlayerData balance, and then opens either a confirmation or
 * a shortfall message through CPublicPopup. Each confirmation passes this component plus a string
 * equal to the name of one of the public grant methods here, which add a fixed amount to a
 * CPlayerData counter and save through writePlayerData. Diamond packs skip the balance check and
 * go straight to AndroidManager.Buy with a SKU string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUICharge : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance and reassigned in Start.
    /// </summary>
    static CUICharge _instance;
    /// <summary>
    /// Tab panels; each on...Tap method leaves exactly one of the three active.
    /// </summary>
    public GameObject diaTap, goldTap, exTap;

    public static CUICharge Instance
    {
        // Lookup order is the cache first, then a search of loaded objects of this type, then the
        // fixed hierarchy path UICamera/PopUpUI/Charge, so moving or renaming that object affects
        // the last fallback.
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType( typeof( CUICharge ) ) as CUICharge;

                if (_instance == null)
                {

                    _instance = GameObject.Find("UICamera/PopUpUI/Charge").GetComponent<CUICharge>();
                }
            }
            return _instance;
        }
    }

    void Start()
    {
        // Overwrites any cached value with the component on the fixed path, so that path must
        // resolve when this object starts, since the result of Find is used directly.
        _instance = GameObject.Find("UICamera/PopUpUI/Charge").GetComponent<CUICharge>();
    }

    /// <summary>
    /// Activates the chain from the outside in (parent, this object, then its first child) so the
    /// panel shows even if an ancestor was hidden, then leaves only the diamond panel on. onGoldTap
    /// and onExTap differ only in which panel stays on.
    /// </summary>
    public void onDiaTap()
    {
        this.transform.parent.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        this.transform.GetChild(0).gameObject.SetActive(true);
        diaTap.SetActive(true);
        goldTap.SetActive(false);
        exTap.SetActive(false);
    }
    public void onGoldTap()
    {
        this.transform.parent.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        this.transform.GetChild(0).gameObject.SetActive(true);
        diaTap.SetActive(false);
        goldTap.SetActive(true);
        exTap.SetActive(false);
    }
    public void onExTap()
    {
        this.transform.parent.gameObject.SetActive(true);
        this.gameObject.SetActive(true);
        this.transform.GetChild(0).gameObject.SetActive(true);
        diaTap.SetActive(false);
        goldTap.SetActive(false);
        exTap.SetActive(true);
    }

    public void popupdia20()
    {
        string good = transform.FindChild("Back/DiaON/Labels/Good1").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/DiaON/Labels/Price1").GetComponent<Text>().text);
    }

    /// <summary>
    /// Forwards the SKU string unchanged; unlike the other purchases there is no balance check or
    /// confirmation step here.
    /// </summary>
    public void IapDia(string sku_id)
    {
        AndroidManager.Instance.Buy(sku_id);
    }

    /// <summary>
    /// Every popup... method shares this pattern. Name and price come from the same row index
    /// (Good1/Price1), the price is parsed as an int, and the balance is compared inclusively.
    /// Example: a Price1 label of "30" with dia at 30 passes (30 &gt;= 30) and opens the
    /// confirmation, while dia at 29 falls to the argument-less setTextDia.
    /// </summary>
    public void popupgold1()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good1").GetComponent<Text>().text;
        // int.Parse throws FormatException if the label holds anything but a plain integer, such
        // as "1,000".
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price1").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            // The string equals the name of the gold1 grant method; keep the two in step when
            // renaming.
            CPublicPopup.Instance.setTextDia(this, "gold1", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            // The argument-less overload is used on any shortfall, and no item details are passed.
            CPublicPopup.Instance.setTextDia();
        }
    }
    /// <summary>
    /// Adds a fixed 10000 gold regardless of the label price, then persists the player data; gold2
    /// to gold4 add 40000, 50000 and 100000.
    /// </summary>
    public void gold1()
    {
        CPlayerData.Instance.gold += 10000;
        CGameSystemManager.Instance.writePlayerData();
    }
    public void popupgold2()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good2").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price2").GetComponent<Text>().text);
        
        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "gold2", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void gold2()
    {
        CPlayerData.Instance.gold += 40000;
        CGameSystemManager.Instance.writePlayerData();
    }
    public void popupgold3()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good3").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price3").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "gold3", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void gold3()
    {
        CPlayerData.Instance.gold += 50000;
        CGameSystemManager.Instance.writePlayerData();
    }
    public void popupgold4()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good4").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price4").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "gold4", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void gold4()
    {
        CPlayerData.Instance.gold += 100000;
        CGameSystemManager.Instance.writePlayerData();
    }

    /// <summary>
    /// Sells one gacha ticket back for diamonds. The price is a literal 12 rather than a label
    /// value, and it must stay equal to the 12 that sellgacha adds.
    /// </summary>
    public void popupsellgacha()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good1").GetComponent<Text>().text;
        int price = 12;

        // With zero tickets nothing is shown at all, unlike the buy popups, which show a shortfall
        // message.
        if (CPlayerData.Instance.gachaticket > 0)
        {
            // Uses the sell variant setTextsellDia and the popup_0010 translation key instead of
            // popup_0035.
            CPublicPopup.Instance.setTextsellDia(this, "sellgacha", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0010"));
        }
    }

    public void sellgacha()
    {
        CPlayerData.Instance.dia += 12;
        // There is no guard here; the ticket count is only checked in popupsellgacha before the
        // confirmation is offered.
        CPlayerData.Instance.gachaticket--;

        CGameSystemManager.Instance.writePlayerData();
    }

    /// <summary>
    /// Reads the first EXON row, the same labels popupsellgacha uses for the item name.
    /// </summary>
    public void popupgacha1()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good1").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/EXON/Labels/Price1").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "gacha1", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void gacha1()
    {
        CPlayerData.Instance.gachaticket++;
        CGameSystemManager.Instance.writePlayerData();
    }
    public void popupgacha3()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good2").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/EXON/Labels/Price2").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "gacha3", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    /// <summary>
    /// Grants six tickets per call, against one in gacha1.
    /// </summary>
    public void gacha3()
    {
        CPlayerData.Instance.gachaticket += 6;
        CGameSystemManager.Instance.writePlayerData();
    }

    /// <summary>
    /// Checked against gold rather than dia, with setTextGold on a shortfall. It reads the third
    /// GoldON row, the same labels popupgold3 reads.
    /// </summary>
    public void popupticket()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good3").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price3").GetComponent<Text>().text);

        if (CPlayerData.Instance.gold >= price)
        {
            // Gold-checked purchases use setText, not setTextDia.
            CPublicPopup.Instance.setText(this, "ticket", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextGold();
        }
    }
    public void ticket()
    {
        // The field name ticektcount is used as CPlayerData declares it. ticket adds 1 and ticket3
        // adds 12.
        CPlayerData.Instance.ticektcount++;
        CGameSystemManager.Instance.writePlayerData();
    }
    /// <summary>
    /// Reads the fourth GoldON row, shared with popupgold4, but unlike popupticket it checks dia.
    /// </summary>
    public void popupticket3()
    {
        string good = transform.FindChild("Back/GoldON/Labels/Good4").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/GoldON/Labels/Price4").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "ticket3", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void ticket3()
    {
        CPlayerData.Instance.ticektcount+=12;
        CGameSystemManager.Instance.writePlayerData();
    }

    /// <summary>
    /// Pet tickets use the third and fourth EXON rows; pet1 grants 1 and pet6 grants 6.
    /// </summary>
    public void popupet1()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good3").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/EXON/Labels/Price3").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "pet1", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void pet1()
    {
        CPlayerData.Instance.petgachaticket++;
        CGameSystemManager.Instance.writePlayerData();
    }
    public void popupet6()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good4").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/EXON/Labels/Price4").GetComponent<Text>().text);

        if (CPlayerData.Instance.dia >= price)
        {
            CPublicPopup.Instance.setTextDia(this, "pet6", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextDia();
        }
    }
    public void pet6()
    {
        CPlayerData.Instance.petgachaticket += 6;
        CGameSystemManager.Instance.writePlayerData();
    }

    /// <summary>
    /// Reads the second EXON row, shared with popupgacha3, but checks gold; raid then grants a
    /// single raidcoin.
    /// </summary>
    public void popupraid()
    {
        string good = transform.FindChild("Back/EXON/Labels/Good2").GetComponent<Text>().text;
        int price = int.Parse(transform.FindChild("Back/EXON/Labels/Price2").GetComponent<Text>().text);
        
        if (CPlayerData.Instance.gold >= price)
        {
            CPublicPopup.Instance.setText(this, "raid", good, price.ToString(), CTransLateSystemManager.Instance.getTransLation("popup_0035"));
        }
        else
        {
            CPublicPopup.Instance.setTextGold();
        }
    }
    public void raid()
    {
        CPlayerData.Instance.raidcoin++;
        CGameSystemManager.Instance.writePlayerData();
    }
}
