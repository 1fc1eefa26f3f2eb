/// <summary>
/// Groups numeric identifiers as nested enums whose explicit values are the IDs themselves, so
/// casting an int such as 12003 to MonsterID gives the named member. Language, HeroID and SeedID
/// hold small values instead.
/// </summary>
public class EnumID
{
    /// <summary>
    /// Values are not contiguous: some numbers inside each thousand block are absent, such as 11020
    /// and 11022, and casting an absent number still compiles and yields an unnamed MonsterID
    /// value.
    /// </summary>
    public enum MonsterID
    {
        ID_11001 = 11001,
        ID_11002 = 11002,
        ID_11003 = 11003,
        ID_11004 = 11004,
        ID_11005 = 11005,
        ID_11006 = 11006,
        ID_11007 = 11007,
        ID_11008 = 11008,
        ID_11009 = 11009,
        ID_11010 = 11010,
        ID_11011 = 11011,
        ID_11012 = 11012,
        ID_11013 = 11013,
        ID_11014 = 11014,
        ID_11015 = 11015,
        ID_11016 = 11016,
        ID_11017 = 11017,
        ID_11018 = 11018,
        ID_11019 = 11019,
        ID_11021 = 11021,
        ID_11023 = 11023,

        ID_12001 = 12001,
        ID_12002 = 12002,
        ID_12003 = 12003,
        ID_12004 = 12004,
        ID_12005 = 12005,
        ID_12006 = 12006,
        ID_12007 = 12007,
        ID_12008 = 12008,
        ID_12009 = 12009,
        ID_12011 = 12011,
        ID_12012 = 12012,
        ID_12018 = 12018,

        ID_13001 = 13001,
        ID_13002 = 13002,
        ID_13003 = 13003,
        ID_13004 = 13004,
        ID_13005 = 13005,
        ID_13006 = 13006,
        ID_13007 = 13007,
        ID_13008 = 13008,
        ID_13009 = 13009,
        ID_13012 = 13012,
        ID_13014 = 13014,
        ID_13016 = 13016,
        ID_13017 = 13017,
        ID_13018 = 13018,
        ID_13019 = 13019,
        ID_13021 = 13021,

        /// <summary>
        /// This run skips 20006, and ID_20033 stands apart after 20023.
        /// </summary>
        ID_20001 = 20001,
        ID_20002 = 20002,
        ID_20003 = 20003,
        ID_20004 = 20004,
        ID_20005 = 20005,
        ID_20007 = 20007,
        ID_20008 = 20008,
        ID_20009 = 20009,
        ID_20010 = 20010,
        ID_20011 = 20011,
        ID_20012 = 20012,
        ID_20013 = 20013,
        ID_20014 = 20014,
        ID_20015 = 20015,
        ID_20016 = 20016,
        ID_20017 = 20017,
        ID_20018 = 20018,
        ID_20019 = 20019,
        ID_20020 = 20020,
        ID_20021 = 20021,
        ID_20022 = 20022,
        ID_20023 = 20023,

        ID_20033 = 20033
    }

    /// <summary>
    /// The 61xxx block holds 61001 to 61005 plus 61016 and 61020; the other blocks run
    /// consecutively.
    /// </summary>
    public enum SoldierID
    {
        ID_50001 = 50001,

        ID_51001 = 51001,
        ID_51002 = 51002,
        ID_51003 = 51003,
        ID_51004 = 51004,
        ID_51005 = 51005,
        ID_51006 = 51006,
        ID_51007 = 51007,
        ID_51008 = 51008,

        ID_52001 = 52001,   
        ID_52002 = 52002,
        ID_52003 = 52003,
        ID_52004 = 52004,
        ID_52005 = 52005,
        ID_52006 = 52006,
        ID_52007 = 52007,
        ID_52008 = 52008,

        ID_53001 = 53001,
        ID_53002 = 53002,
        ID_53003 = 53003,
        ID_53004 = 53004,
        ID_53005 = 53005,
        ID_53006 = 53006,
        ID_53007 = 53007,
        ID_53008 = 53008,

        ID_61001 = 61001,
        ID_61002 = 61002,
        ID_61003 = 61003,
        ID_61004 = 61004,
        ID_61005 = 61005,
        ID_61016 = 61016,
        ID_61020 = 61020,

        ID_62001 = 62001,
        ID_62002 = 62002,
        ID_62003 = 62003,
        ID_62004 = 62004,
        ID_62005 = 62005,
        ID_62006 = 62006,
        ID_62007 = 62007,
        ID_62008 = 62008,

        ID_63001 = 63001,
        ID_63002 = 63002,
        ID_63003 = 63003,
        ID_63004 = 63004,
        ID_63005 = 63005
    }

    public enum Language
    {
        /// <summary>
        /// Without explicit values VN is 0 and EN is 1, so inserting a member before EN would
        /// change EN's number and break stored ints.
        /// </summary>
        VN, EN
    }

    public enum PlayerID
    {
        /// <summary>
        /// Seven consecutive IDs, 90001 through 90007.
        /// </summary>
        ID_90001 = 90001,
        ID_90002 = 90002,
        ID_90003 = 90003,
        ID_90004 = 90004,
        ID_90005 = 90005,
        ID_90006 = 90006,
        ID_90007 = 90007
    }

    /// <summary>
    /// Indices into GameStatic.HeroPrefs, whose heroes follow PlayerID order.
    /// </summary>
    public enum HeroID
    {
        /// <summary>
        /// 6 is the seventh zero-based index, matching the seventh PlayerID, ID_90007, under the
        /// order stated above.
        /// </summary>
        DRAGON = 6
    }

    /// <summary>
    /// Rune types, the values of SeedPrefs.type.
    /// </summary>
    public enum SeedID
    {
        /// <summary>
        /// Explicit values keep stored type numbers stable even if members are reordered.
        /// </summary>
        ATK = 0, ARMOR = 1, HP = 2
    }
}
