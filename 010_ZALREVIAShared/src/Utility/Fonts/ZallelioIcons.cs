namespace ZALREVIA.Shared.Utility.Fonts;

/// <summary>
/// Each glyph string is a code point in the Unicode Private Use Area, so it only shows the intended
/// icon when the label uses the matching icon font; in any other font it renders as a box or
/// nothing. These are const, so C# copies the values into every assembly that uses them, and
/// changing one means rebuilding those consumers too.
/// </summary>
public static class ZallelioIcons
{
    public const string Icon1 = "";
    public const string Icon2 = "\u0001";
    public const string Icon3 = " ";
    /// <summary>
    /// From here the glyphs take consecutive code points, E901 through E959 with no gaps, and the
    /// trailing comment repeats each hex code. A new glyph added to the font after E959 would need
    /// the next code, E95A, to keep the run unbroken.
    /// </summary>
    public const string ABack = "\uE901";//e901";
    public const string ADown = "\uE902";//e902";
    public const string ANext = "\uE903";//e903";
    public const string AUp = "\uE904";//e904";
    public const string Auth = "\uE905";//e905";
    public const string Book = "\uE906";//e906";
    public const string Burger = "\uE907";//e907";
    public const string Calendar = "\uE908";//e908";
    public const string Call = "\uE909";//e909";
    public const string Card = "\uE90A";//e90a";
    public const string Chat = "\uE90B";//e90b";
    public const string Check = "\uE90C";//e90c";
    /// <summary>
    /// Keep the generic names as they stand; the code point alone fixes which glyph is drawn.
    /// </summary>
    public const string Icon4 = "\uE90D";//e90d";
    public const string Checkbox_checked_black = "\uE90E";//e90e";
    public const string Checkbox_unchecked_empty = "\uE90F";//e90f";
    public const string Clear = "\uE910";//e910";
    public const string Clock = "\uE911";//e911";
    public const string ClockRefresh = "\uE912";//e912";
    public const string Close = "\uE913";//e913";
    public const string Copy = "\uE914";//e914";
    public const string DocBlank = "\uE915";//e915";
    public const string DocDelete = "\uE916";//e916";
    public const string Docid = "\uE917";//e917";
    public const string DocListBlank = "\uE918";//e918";
    public const string DocListId = "\uE919";//e919";
    public const string DocPlus = "\uE91A";//e91a";
    public const string DocSearch = "\uE91B";//e91b";
    public const string DocWarning = "\uE91C";//e91c";
    public const string DotsH = "\uE91D";//e91d";
    public const string DotsV = "\uE91E";//e91e";
    public const string Download = "\uE91F";//e91f";
    public const string Edit = "\uE920";//e920";
    public const string ExitL = "\uE921";//e921";
    public const string ExitR = "\uE922";//e922";
    public const string EyeOff = "\uE923";//e923";
    public const string EyeOn = "\uE924";//e924";
    public const string FaceId = "\uE925";//e925";
    public const string Flashlight = "\uE926";//e926";
    public const string Heart = "\uE927";//e927";
    public const string Help = "\uE928";//e928";
    public const string Home = "\uE929";//e929";
    public const string LockerOff = "\uE92A";//e92a";
    public const string LockerOn = "\uE92B";//e92b";
    public const string Mail = "\uE92C";//e92c";
    public const string Medicine = "\uE92D";//e92d";
    public const string Message = "\uE92E";//e92e";
    public const string MessageNew = "\uE92F";//e92f";
    public const string Notifications = "\uE930";//e930";
    public const string NotificationsAlert = "\uE931";//e931";
    public const string NotificationsOff = "\uE932";//e932";
    public const string Icon5 = "\uE933";//e933";
    public const string Phone = "\uE934";//e934";
    public const string PhoneDelete = "\uE935";//e935";
    public const string PhoneIn = "\uE936";//e936";
    public const string PhoneOutLeft = "\uE937";//e937";
    public const string PhoneOutRight = "\uE938";//e938";
    public const string PinCode = "\uE939";//e939";
    public const string PinFavorites = "\uE93A";//e93a";
    public const string PinLocation = "\uE93B";//e93b";
    public const string Plus = "\uE93C";//e93c";
    public const string PlusInvert = "\uE93D";//e93d";
    public const string Profile = "\uE93E";//e93e";
    public const string QR = "\uE93F";//e93f";
    public const string QrFrame = "\uE940";//e940";
    public const string QrScan = "\uE941";//e941";
    public const string Refresh = "\uE942";//e942";
    public const string RoundCheckOk = "\uE943";//e943";
    public const string RoundMinus = "\uE944";//e944";
    public const string RoundNotValid = "\uE945";//e945";
    public const string RoundPlus = "\uE946";//e946";
    public const string Search = "\uE947";//e947";
    public const string Security = "\uE948";//e948";
    public const string Send = "\uE949";//e949";
    public const string Settings = "\uE94A";//e94a";
    public const string SortDown = "\uE94B";//e94b";
    public const string SortUp = "\uE94C";//e94c";
    public const string Star = "\uE94D";//e94d";
    public const string SwitchOff = "\uE94E";//e94e";
    public const string SwitchOn = "\uE94F";//e94f";
    public const string Icon6 = "\uE950";//e950";
    public const string TouchIdFinger = "\uE951";//e951";
    public const string Trash = "\uE952";//e952";
    public const string TrashDelete = "\uE953";//e953";
    public const string ZallelioLogo = "\uE954";//e954";
    public const string Wallet = "\uE955";//e955";
    public const string Warning = "\uE956";//e956";
    public const string Icon7 = "\uE957";//e957";
    public const string Zoom = "\uE958";//e958";
    public const string Zoom1 = "\uE959";//e959";
}
