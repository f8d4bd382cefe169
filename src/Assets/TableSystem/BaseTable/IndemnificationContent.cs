/*
 * A serializable record: coupon and email strings, an integer type and a string value.
 */
using System;

[Serializable]
public struct IndemnificationContent
{
    public string coupon;
    public string email;
    public int type;
    public string value;
}
