/*
 * String pay-code constants; MotoJavaManager passes them to MMIAPPays and picks a COINS constant
 * by coin tier.
 */
using UnityEngine;

public class MobileMmUnionPayCode
{
    public const string FIRSTCHARGE = "30000825098901";
    public const string ALLROADS = "30000825098902";

    //huanbi
    public const string COINS20 = "30000825098903";
    public const string COINS40 = "30000825098904";
    public const string COINS60 = "30000825098905";
    public const string COINS80 = "30000825098906";
    public const string COINS100 = "30000825098907";
    public const string COINS150 = "30000825098908";
    public const string COINS200 = "30000825098909";
    public const string COINS300 = "30000825098910";
}
