/*
 * Groups the license constants that other code looks up by name: feature numbers, normal channel
 * counts and model names for MS00 to MS40, codes and channel counts for Special01 to Special07,
 * three-character info tags, one-letter info types, and the setup type enums. The tables share
 * suffixes (Normal_MS10, Special03 and so on), so one suffix reaches the matching entry in each
 * table. FeatureNumber, NormalChannel, InfoList and Infotype hold const values. ModelName,
 * SpecialHASPCode and SpecialChannel hold static fields, which can be reassigned at run time.
 */
using System.Windows.Forms;
using System.Management;

namespace DllLicenseMan.LicenseInfo
{
    /// <summary>
    /// The five values are consecutive, 201 to 205, in MS00 to MS40 order.
    /// </summary>
    public struct FeatureNumber
    {
        public const int Normal_MS00 = 201;
        public const int Normal_MS10 = 202;
        public const int Normal_MS20 = 203;
        public const int Normal_MS30 = 204;
        public const int Normal_MS40 = 205;

    }

    /// <summary>
    /// The counts rise with the model suffix, from 16 for MS00 to 320 for MS40.
    /// </summary>
    public struct NormalChannel
    {
        public const int Normal_MS00 = 16;
        public const int Normal_MS10 = 36;
        public const int Normal_MS20 = 72;
        public const int Normal_MS30 = 128;
        public const int Normal_MS40 = 320;
    }
    /// <summary>
    /// These are static fields rather than constants, so a write anywhere changes them for every
    /// reader. Special03, Special05 and Normal_MS00 hold the same text.
    /// </summary>
    public struct ModelName
    {
        public static string Special01 = "";
        public static string Special02 = "";
        public static string Special03 = "SSM-RS00";
        public static string Special04 = "";
        public static string Special05 = "SSM-RS00";
        public static string Special06 = "";
        public static string Special07 = "";
        public static string Normal_MS00 = "SSM-RS00";
        public static string Normal_MS10 = "SSM-RS10";
        public static string Normal_MS20 = "SSM-RS20";
        public static string Normal_MS30 = "SSM-RS30";
        public static string Normal_MS40 = "SSM-RS40";
    }
    /// <summary>
    /// Stored as strings, so comparisons against them are textual, not numeric.
    /// </summary>
    public struct SpecialHASPCode
    {
        public static string Special01 = "6017514";
        public static string Special02 = "76001418";
        public static string Special03 = "19880908";
        public static string Special04 = "7604775";
        public static string Special05 = "33703080";
        public static string Special06 = "3200125";
        public static string Special07 = "6400125";
    }
    /// <summary>
    /// Each value is a static int, so it can be changed at run time, unlike NormalChannel's
    /// constants.
    /// </summary>
    public struct SpecialChannel
    {
        public static int Special01 = 16;
        public static int Special02 = 64;
        public static int Special03 = 16;
        public static int Special04 = 64;
        public static int Special05 = 10;
        public static int Special06 = 32;
        public static int Special07 = 64;        
    }
    /// <summary>
    /// Every tag here is exactly three characters long.
    /// </summary>
    public struct InfoList
    {
        public const string none = "non";
        public const string FullnAdd = "##z";
        public const string Special = "S##";
        public const string Special01 = "S01";
        public const string Special02 = "S02";
        public const string Special03 = "S03";
        public const string Special04 = "S04";
        public const string Special05 = "S05";
        public const string Special06 = "S06";
        public const string Special07 = "S07";

        public const string SNR = "@R#";
    }
    /// <summary>
    /// Each type is a single lowercase letter.
    /// </summary>
    public struct Infotype
    {
        public const string Expired = "e";
        public const string Full = "f";
        public const string Additional = "a";
        public const string FullnAdd = "r";

    }
    /// <summary>
    /// TRI is value 0 and USB is 1, following declaration order.
    /// </summary>
    public enum SetupType
    {
        TRI,
        USB,
    }

    /// <summary>
    /// Declares a single member, NUM, whose value is 0.
    /// </summary>
    public enum SeupSubType 
    {
        NUM,
    }
}
