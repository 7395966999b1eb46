// Stand-in of the game's script API (ScriptHookVDotNet v3): model and weapon names, each
// carrying the game's name hash (Jenkins one-at-a-time over the lower-cased name).
namespace GTA
{
    /// <summary>
    /// PedHash and VehicleHash use long as the underlying type here, with signed values.
    /// ScriptHookVDotNet declares these hash enums as uint.
    /// </summary>
    public enum PedHash : long
    {
        Cop01SMY = 1581098148,
        Franklin = -1692214353,
        FreemodeFemale01 = -1667301416,
        FreemodeMale01 = 1885233650,
        Janitor = -1452549652,
        Korean01GMY = 611648169,
        LesterCrest = 1302784073,
        Michael = 225514697,
        Paige = 357551935,
        SecurityGuard01SMM = -681004504,
        Trevor = -1686040670,
    }

    public enum VehicleHash : long
    {
        Adder = -1216765807,
        Asea = -1809822327,
        Baller = -808831384,
        Benson = 2053223216,
        Boxville4 = 444171386,
        Burrito2 = -907477130,
        Chino2 = -1361687965,
        Fugitive = 1909141499,
        Granger = -1775728740,
        Kuruma2 = 410882957,
        Minivan2 = -1126264336,
        Paragon = -447711397,
        RCBandito = -286046740,
        Stockade = 1747439474,
        T20 = 1663218586,
        Thrax = 1044193113,
        Turismor = 408192225,
        Velum = -1673356438,
        Vetir = 2014313426,
        Winky = -210308634,
        Zentorno = -1403128555,
    }

    /// <summary>
    /// WeaponHash uses int as the underlying type here, where ScriptHookVDotNet uses uint. Only the
    /// few members listed exist.
    /// </summary>
    public enum WeaponHash
    {
        AdvancedRifle = -1357824103,
        BZGas = -1600701090,
        Bottle = -102323637,
        Crowbar = -2067956739,
        Flashlight = -1951375401,
        HeavyPistol = -771403250,
        MicroSMG = 324215364,
        Molotov = 615608432,
        Pistol = 453432689,
        Pistol50 = -1716589765,
        PumpShotgun = 487013001,
        PumpShotgunMk2 = 1432025498,
        SMG = 736523883,
        SawnOffShotgun = 2017895192,
        SpecialCarbine = -1063057011,
        StickyBomb = 741814745,
        Unarmed = -1569615261,
    }
}
