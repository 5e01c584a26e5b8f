/// <summary>
/// Holds one string constant per key, and each value is "se_" followed by the constant's name in
/// lower case, so Ok gives "se_ok" and Spskiil gives "se_spskiil". The class is static and holds
/// only constants, so callers use keys as SE.Ok and never create an instance. Because the members
/// are const, their values are copied into calling code at compile time, and changing a value means
/// those callers must be rebuilt. All values are currently distinct, so any of them can share one
/// switch as case labels.
/// </summary>
public static class SE
{
    /// <summary>
    /// When adding a key, keep the "se_" plus lower-case name pattern, since every existing entry
    /// follows it.
    /// </summary>
    public const string Ok = "se_ok";
    public const string Cancel = "se_cancel";
    public const string Tab = "se_tab";
    public const string Node = "se_node";
    public const string Input = "se_input";
    public const string Switch = "se_switch";
    public const string Get = "se_get";
    public const string Buy = "se_buy";
    public const string Sell = "se_sell";

    /// <summary>
    /// The blank lines between groups only aid reading and have no effect on any value.
    /// </summary>
    public const string Winopen = "se_winopen";
    public const string Winclose = "se_winclose";
    public const string Time = "se_time";
    public const string Timeskip = "se_timeskip";
    public const string Zoom = "se_zoom";
    public const string Levelup = "se_levelup";
    public const string Dungeonclear = "se_dungeonclear";
    public const string Battlestart = "se_battlestart";
    public const string Bosswarning = "se_bosswarning";
    public const string Areaclear = "se_areaclear";
    public const string Telop = "se_telop";
    public const string Warp = "se_warp";
    public const string Winangel = "se_winangel";
    public const string Dressdo = "se_dressdo";
    public const string Hairdo = "se_hairdo";
    public const string Perfumedo = "se_perfumedo";
    public const string Skipcharge = "se_skipcharge";
    public const string Summon = "se_summon";
    public const string Help = "se_help";
    public const string Miniget = "se_miniget";
    public const string Gaugeup = "se_gaugeup";
    public const string Magiccircle = "se_magiccircle";
    public const string Skillcancel = "se_skillcancel";
    public const string Bosswin = "se_bosswin";
    public const string Battlewin = "se_battlewin";
    public const string Battlelose = "se_battlelose";
    public const string Firebreath = "se_firebreath";
    public const string Skill = "se_skill";
    /// <summary>
    /// The value matches the name letter for letter, so renaming one without the other breaks the
    /// pattern the rest keep.
    /// </summary>
    public const string Spskiil = "se_spskiil";
    public const string Loop = "se_loop";
    public const string Step = "se_step";
    public const string Weaponmake = "se_weaponmake";
    public const string Weaponlevelup = "se_weaponlevelup";
    public const string Weaponfinish = "se_weaponfinish";
    public const string Battleitemget = "se_battleitemget";
    public const string Missionclear = "se_missionclear";
    public const string Stamp = "se_stamp";
    public const string Fishbig = "se_fishbig";
    public const string Fishpull = "se_fishpull";
    public const string Foodmake = "se_foodmake";
    public const string Metalmake = "se_metalmake";
    public const string Cheesemake = "se_cheesemake";
    public const string Fabricmake = "se_fabricmake";
    public const string Magicmake = "se_magicmake";
    public const string Perfumemake = "se_perfumemake";

    public const string Bagputaway = "se_bagputaway";
    public const string Bag = "se_bag";
    public const string Bagtakeout = "se_bagtakeout";

    public const string Talkopen = "se_talkopen";
    public const string Talk = "se_talk";
    public const string Areamove = "se_areamove";

    public const string Put = "se_put";
    public const string Brush = "se_brush";
    public const string Milk = "se_milk";
    public const string Wash = "se_wash";

    /// <summary>
    /// Pick, Pickdung, Pickbloom, Pickhoney and Pickfruit are separate literals, and none is built
    /// from another, so each must be written out in full.
    /// </summary>
    public const string Mine = "se_mine";
    public const string Pick = "se_pick";
    public const string Set = "se_set";
    public const string Metalset = "se_metalset";
    public const string Cheeseset = "se_cheeseset";
    public const string Pickdung = "se_pickdung";
    public const string Wheatput = "se_wheatput";
    public const string Wheatset = "se_wheatset";
    public const string Cast = "se_cast";
    public const string Fishrare = "se_fishrare";
    public const string Catch = "se_catch";
    public const string Foodput = "se_foodput";
    public const string Plantdo = "se_plantdo";
    public const string Gardening = "se_gardening";
    public const string Pickbloom = "se_pickbloom";
    public const string Pickhoney = "se_pickhoney";
    public const string Pickfruit = "se_pickfruit";

    public const string Shear = "se_shear";
    public const string Beastdeath = "se_beastdeath";
    public const string Plantdeath = "se_plantdeath";
    public const string Robodeath = "se_robodeath";
    public const string Daemondeath = "se_daemondeath";
    public const string Liquiddo = "se_liquiddo";
    /// <summary>
    /// A new key that reuses another key's value would stop a switch over both from compiling,
    /// because C# rejects duplicate case labels.
    /// </summary>
    public const string Dodge = "se_dodge";
}
