/*
 * Redeems a coupon code typed into a UI Text. The code is split into four-character groups,
 * refused if its first group is already in the player's used-coupon list, and, when it matches,
 * rewards are added to the shared CPlayerData singleton, the game is saved through
 * CGameSystemManager.writePlayerData, and labels on a result frame are filled in. Entries are
 * matched in three ways: fixed first/third group pairs when the translation language is "ko", a
 * few whole-string codes for any other language, and, for entries that do not form three groups,
 * rows of an indemnification table tied to the email held by CGooglePlayController. Every path
 * that grants a reward records the coupon key before saving, so the saved data marks the coupon as
 * used. Result labels are found by fixed paths from the object four levels up, so this component
 * depends on where it sits in the hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Xml.Serialization;

/// <summary>
/// Keeps no state of its own apart from the input field. Its public checkcoupon method takes no
/// parameters, which fits a UI event callback.
/// </summary>
public class CUICouponGet : MonoBehaviour {

    /// <summary>
    /// Holds the typed code. Its text is read once, copied, and then cleared on every non-empty
    /// attempt, so the field is empty again whatever result is shown.
    /// </summary>
    public Text _text;

    /// <summary>
    /// Does the whole redemption in one pass with early returns. Each branch that grants a reward
    /// updates CPlayerData, appends the coupon key to usedcoupon, saves, turns on result labels and
    /// returns. The branches only turn Reward labels on; nothing here turns off Reward labels left
    /// from an earlier attempt, and the Text label is hidden only after a table reward.
    /// </summary>
    public void checkcoupon()
    {

        // cuppontext stays empty unless the entry has exactly 8 or 12 characters. Splitting an
        // empty string gives one empty element, which later sends the entry to the table lookup as
        // a whole string.
        string cuppontext = string.Empty, forcheckcuppotten = string.Empty;


        // An empty entry returns before the input is cleared or the panels are switched, so
        // nothing on screen changes.
        if (_text.text.Length <= 0)
            return;
        

        // Only these two lengths are grouped. Any other length leaves cuppontext empty.
        if (_text.text.Length == 12)
        {
            // Example: ABCDEFGHIJKL becomes ABCD-EFGHIJKL after the first insert. The second
            // insert goes at index 9, not 8, because the first hyphen moved the rest of the text
            // one place right, giving ABCD-EFGH-IJKL.
            cuppontext = _text.text.Insert(4, "-").Insert(9, "-");
        }

        else if (_text.text.Length == 8)
        {
            // Example: ABCDEFGH becomes ABCD-EFGH. That splits into two parts, so the entry goes
            // to the table branch with ABCD as its used-coupon key.
            cuppontext = _text.text.Insert(4, "-");
        }

        // The raw entry is copied before the field is cleared. The whole-string codes and the
        // table lookup compare against this copy, not against the grouped form.
        forcheckcuppotten = _text.text;
       

        bool bcheck = false;

        // The number of parts picks the route. Three parts go to the fixed codes. Any other count
        // goes to the table lookup: one empty part for unsupported lengths, or two parts for eight
        // characters.
        string[] stringArray = cuppontext.Split('-');
        // Cleared only after the copy above, so the input is blank whatever the outcome.
        _text.text = string.Empty;

        // Hides the object two levels up, which contains this component, so the input closes
        // before any result is known.
        transform.parent.parent.gameObject.SetActive(false);
        // Shows the result frame, found by a fixed path from four levels up. If the path is
        // missing, FindChild returns null and the chained gameObject access throws, so every label
        // lookup below depends on this hierarchy.
        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle").gameObject.SetActive(true);

        // Twelve-character entries arrive here. The used check looks only at the first group, so
        // two codes that share a first group count as the same coupon.
        if (stringArray.Length == 3)
        {
            // The refusal shows translation key coupon001, the same key the table branch shows
            // when no row matches.
            if(CPlayerData.Instance.usedcoupon.Contains(stringArray[0]))
            {
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("coupon001");
                return;
            }

            //한글이면~~
            if(CTransLateSystemManager.Instance.laniso.Equals("ko"))
            {
                // Each ko code is a pair of first and third groups. The middle group is never
                // compared, so any four characters may stand there. Result texts in this branch
                // are fixed Korean strings, not translation keys.
                if(stringArray[0].Equals("AP9Y") && stringArray[2].Equals("D4A2"))
                {
                    // These defaults are used if no prefab named sw_0046 exists. The weapon is
                    // then still added, with an empty name and zero values.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    // Searches the prefab list by GameObject name; break keeps the first match.
                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0046"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0046");
                            // price is stored as a string on the prefab's settings component.
                            // int.Parse throws FormatException if it is not a plain integer, which
                            // aborts the redemption before anything is granted or saved.
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            // Attack is read from the WeaponArea child's CCheckWeapontoMob
                            // component, so the prefab needs that child.
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            // The variable named upgradeprice gets the prefab's index in the
                            // weapone list, and that index is what goes to UserWeapon as its last
                            // argument.
                            upgradeprice = i;
                            break;
                        }
                    }

                    // The weapon is appended without checking whether the player already holds one
                    // with this prefab name.
                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0046", price, maxstrength, 0, atk, upgradeprice));

                    // This code gives three rewards at once, the weapon, 5 tickets and 5000 gold,
                    // matching the three Reward labels filled below.
                    CPlayerData.Instance.ticektcount += 5;
                    CPlayerData.Instance.gold += 5000;
                    // The key is added before writePlayerData so the saved data already marks the
                    // coupon as used. A repeat entry then stops at the used check above.
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);

                    CGameSystemManager.Instance.writePlayerData();


                    // Reward1 shows the translated weapon name found in the loop, which is empty
                    // if the prefab was not found.
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").gameObject.SetActive(true);
                    // Reward2 and Reward3 carry fixed Korean texts that are written by hand, not
                    // built from the amounts added above.
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").GetComponent<Text>().text = "부활 티켓 x 5";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward3").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward3").GetComponent<Text>().text = "골드 5천";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("X174") && stringArray[2].Equals("2J0G"))
                {
                    // Ticket-only code: adds 5 to ticektcount and fills only Reward1.
                    CPlayerData.Instance.ticektcount += 5;
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    // Saved right after the key is recorded, as in every other branch, so the two
                    // are stored together.
                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "부활 티켓 x 5";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("VYKO") && stringArray[2].Equals("2OM7"))
                {
                    // Gold-only code worth 5000, under its own key.
                    CPlayerData.Instance.gold += 5000;

                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "골드 5천";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("WQ7R") && stringArray[2].Equals("6WNE"))
                {
                    // This code and the PUV8 code below both give 10 diamonds. Each records its
                    // own first group, so each can be used once.
                    CPlayerData.Instance.dia += 10;

                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "다이아 10개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("PUV8") && stringArray[2].Equals("OK0V"))
                {
                    // PUV8 is also accepted in its whole twelve-character form in the non-ko
                    // branch. Both forms record PUV8, so using one form blocks the other.
                    CPlayerData.Instance.dia += 10;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "다이아 10개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("SORR") && stringArray[2].Equals("GIVE"))
                {
                    // The SORR key is shared with the non-ko code SORRYANDGIVE, which also grants
                    // 15 diamonds.
                    CPlayerData.Instance.dia += 15;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "다이아 15개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("HG3L") && stringArray[2].Equals("7L6C"))
                {
                    // Gives 10000 gold. The label shows the amount as a number, unlike the wording
                    // used for the 5000 codes.
                    CPlayerData.Instance.gold += 10000;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "10000 골드";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("DJ39") && stringArray[2].Equals("GX0W"))
                {
                    // DJ39 is shared with the non-ko code DJ39ZOM9GX0W. Both grant 5 diamonds
                    // under the same used key.
                    CPlayerData.Instance.dia += 5;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "다이아 5개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("9L5Z") && stringArray[2].Equals("6KD5"))
                {
                    // Same reward as the X174 code, 5 tickets, but under a different key, so both
                    // can be used.
                    CPlayerData.Instance.ticektcount += 5;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "부활 티켓 X 5";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

                else if (stringArray[0].Equals("RDR7") && stringArray[2].Equals("DY4N"))
                {
                    // Combined reward of gold, tickets and diamonds, each shown on its own Reward
                    // label.
                    CPlayerData.Instance.gold += 5000;
                    CPlayerData.Instance.ticektcount += 5;
                    CPlayerData.Instance.dia += 5;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "골드 5천";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").GetComponent<Text>().text = "부활 티켓 x 5";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward3").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward3").GetComponent<Text>().text = "다이아 5개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";




                    return;


                }

                else if (stringArray[0].Equals("TPOE") && stringArray[2].Equals("69QD"))
                {
                    // Gives 10000 gold and 10 tickets, shown on two labels.
                    CPlayerData.Instance.gold += 10000;
                    CPlayerData.Instance.ticektcount += 10;


                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = "골드 1만";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").GetComponent<Text>().text = "부활 티켓 x 10";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";




                    return;


                }

                else if (stringArray[0].Equals("6ENQ") && stringArray[2].Equals("IWHE"))
                {
                    // Same weapon-grant pattern as the first code, for prefab sw_0053, with no
                    // extra currency.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0053"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0053");
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            upgradeprice = i;
                            break;
                        }
                    }

                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0053", price, maxstrength, 0, atk, upgradeprice));
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";


                    return;


                }

                else if (stringArray[0].Equals("JXCX") && stringArray[2].Equals("XML4"))
                {
                    // Weapon sw_0054 only, granted the same way.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0054"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0054");
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            upgradeprice = i;
                            break;
                        }
                    }

                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0054", price, maxstrength, 0, atk, upgradeprice));
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";


                    return;


                }

                else if (stringArray[0].Equals("760X") && stringArray[2].Equals("9M4A"))
                {
                    // Weapon sw_0051 only, granted the same way.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0051"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0051");
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            upgradeprice = i;
                            break;
                        }
                    }

                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0051", price, maxstrength, 0, atk, upgradeprice));
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";


                    return;


                }

                else if (stringArray[0].Equals("V7JL") && stringArray[2].Equals("61R7"))
                {
                    // Weapon sw_0052 only, granted the same way.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0052"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0052");
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            upgradeprice = i;
                            break;
                        }
                    }

                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0052", price, maxstrength, 0, atk, upgradeprice));
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";


                    return;


                }

                else if (stringArray[0].Equals("1Q73") && stringArray[2].Equals("TED1"))
                {
                    // Weapon sw_0048 plus 10 diamonds. Reward1 shows the weapon name and Reward2
                    // the diamonds.
                    string name = string.Empty;
                    int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                    for (int i = 0; i < CPrefabManager.Instance.weapone.Count; i++)
                    {
                        if (CPrefabManager.Instance.weapone[i].name.Equals("sw_0048"))
                        {
                            name = CTransLateSystemManager.Instance.getTransLation("sw_0048");
                            price = int.Parse(CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().price);
                            maxstrength = CPrefabManager.Instance.weapone[i].GetComponent<CPrebfSettingData>().maxStrength;
                            atk = CPrefabManager.Instance.weapone[i].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                            upgradeprice = i;
                            break;
                        }
                    }

                    // The weapon is added before the diamonds; both changes are saved by the
                    // single write below.
                    CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, "sw_0048", price, maxstrength, 0, atk, upgradeprice));

                    CPlayerData.Instance.dia += 10;

                    CPlayerData.Instance.usedcoupon.Add(stringArray[0]);


                    CGameSystemManager.Instance.writePlayerData();


                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward2").GetComponent<Text>().text = "다이아 10개";

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "보상을 획득 하였습니다.";

                    return;


                }

            }

            else
            {
                // Outside ko the whole raw entry is compared, so the group pairs above are not
                // accepted here. Only three codes are accepted, each recording the same
                // first-group key as its ko counterpart. These paths fill Reward1 with
                // translation-based text and leave the Text label as it was.
                if (forcheckcuppotten.Equals("DJ39ZOM9GX0W"))
                {
                    CPlayerData.Instance.dia += 5;

                    CPlayerData.Instance.usedcoupon.Add("DJ39");


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("coupon003");

                    return;
                }

                else if (forcheckcuppotten.Equals("SORRYANDGIVE"))
                {
                    CPlayerData.Instance.dia += 15;

                    CPlayerData.Instance.usedcoupon.Add("SORR");


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    // popup_0041 also labels diamond rewards in the table branch (type 2), and
                    // here it is followed by the amount.
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("popup_0041") + " X 15";

                    return;
                }

                else if (forcheckcuppotten.Equals("PUV8DD42OK0V"))
                {
                    CPlayerData.Instance.dia += 10;

                    CPlayerData.Instance.usedcoupon.Add("PUV8");


                    CGameSystemManager.Instance.writePlayerData();

                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("popup_0041") + " X 10";

                    return;
                }

                // Reached by any other twelve-character entry outside ko, shown through
                // translation key coupon002.
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("coupon002");
                return;

            }






        }

        else
        {
            // Handles entries that did not form three groups. An eight-character entry is keyed by
            // its first group. For any other length the first part is empty, so the whole raw
            // entry is the key. Example: ABCDEFGHIJ (10 characters) leaves cuppontext empty, gives
            // stringArray [""], and is keyed as ABCDEFGHIJ.
            if(CPlayerData.Instance.usedcoupon.Contains(stringArray[0].Length > 0 ? stringArray[0] : forcheckcuppotten))
            {

                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("coupon001");
                return;
                
            }

            // Set once a row matches. A match returns inside the loop, so this is only still false
            // when the loop ends.
            bool match = false;

            // A row must match both the raw entry and the email held by CGooglePlayController, so
            // a table code works only with that email. The first matching row is used.
            for(int i = 0; i < CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows.Length; i++)
            {
                if(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].coupon.Equals(forcheckcuppotten) &&
                   CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].email.Equals(CGooglePlayController.Instance.my_copy_of_email))
                {
                    match = true;

                    // type chooses the reward: 0 is gold, 1 is tickets and 2 is diamonds, each
                    // adding int.Parse(value); 3 is a weapon whose prefab name is value. Any other
                    // type grants nothing, but the coupon is still recorded and saved below.
                    if (CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].type == 0)
                    {
                        // int.Parse throws on a non-numeric value before anything is added or
                        // recorded, so such a row leaves the coupon unused.
                        CPlayerData.Instance.gold += int.Parse(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("popup_0040") + " X " + CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value;
                    }

                    else if (CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].type == 1)
                    {
                        CPlayerData.Instance.ticektcount += int.Parse(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("ui_0008") + " X " + CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value;
                    }

                    else if (CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].type == 2)
                    {
                        // The diamond amount comes from the row. Example: a value of "20" adds 20
                        // to dia and shows the popup_0041 text followed by " X 20".
                        CPlayerData.Instance.dia += int.Parse(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("popup_0041") + " X " + CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value;
                    }

                    else if (CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].type == 3)
                    {
                        string name = string.Empty;

                        int price = 0, upgradeprice = 0, maxstrength = 0, atk = 0;

                        // Unlike the fixed weapon codes, this loop has no break. If several
                        // prefabs share the name, the last one supplies the values and the index.
                        for (int j = 0; j < CPrefabManager.Instance.weapone.Count; j++)
                        {
                            if (CPrefabManager.Instance.weapone[j].name.Equals(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value))
                            {
                                // The row's value is used both as the prefab name and as the
                                // translation key for the displayed name.
                                name = CTransLateSystemManager.Instance.getTransLation(CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value);
                                price = int.Parse(CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().price);
                                maxstrength = CPrefabManager.Instance.weapone[j].GetComponent<CPrebfSettingData>().maxStrength;
                                atk = CPrefabManager.Instance.weapone[j].transform.FindChild("WeaponArea").GetComponent<CCheckWeapontoMob>().atk;
                                upgradeprice = j;
                            }
                        }

                        // Added even when no prefab matched; name is then empty and the numbers
                        // are zero.
                        CPrefabManager.Instance.userweapons.Add(new UserWeapon(name, CGameSystemManager.Instance.IndemnificationTableFile.Table.Rows[i].value, price, maxstrength, 0, atk, upgradeprice));

                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").gameObject.SetActive(true);
                        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Reward1").GetComponent<Text>().text = name;
                    }

                    // Hides the Text label so only the reward line shows for table rewards.
                    transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(false);

                    // Uses the same key rule as the used check above, so entering this code again
                    // is refused there.
                    CPlayerData.Instance.usedcoupon.Add(stringArray[0].Length > 0 ? stringArray[0] : forcheckcuppotten);
                    CGameSystemManager.Instance.writePlayerData();


                    return;
                }
            }

            // Reached only when no row matched. It shows coupon001, the same key used for a coupon
            // that was already used.
            if(!match)
            {
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
                transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = CTransLateSystemManager.Instance.getTransLation("coupon001");
                return;
            }





        }

        // Reached only from the ko branch, when a twelve-character entry matches none of its
        // pairs; every other path returns earlier. The message is a fixed Korean string, not a
        // translation key.
        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").gameObject.SetActive(true);
        transform.parent.parent.parent.parent.FindChild("Frame/Frame_moggle/Label/Text").GetComponent<Text>().text = "잘못된 쿠폰 번호 입니다.";




    }

}
