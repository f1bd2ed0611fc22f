/*
 * Holds a fixed table of countries and draws each one's flag from a single sprite sheet. The
 * lookups return array positions. Name or code searches fall back from "United Kingdom" to
 * "England" and from "UK" to "GB". Drawing needs LoadFlags (directly or through TryLoad) to have
 * loaded FlagTexture first; until then every draw call returns without drawing. A position is
 * turned into a sprite-sheet cell with GetFlagTexCoords. The placement helpers size the flag with
 * FitFlagSize and then place it beside or inside a button rectangle before the shared DrawFlag.
 */
using System;
using System.Linq;

using Engine;
using Common;
using App.Pictures;
using Tutorials;

namespace App.Options
{
    public class CountryFlags
    {
        /// <summary>
        /// Number of countries in the table.
        /// </summary>
        public const int CountryCount = 222;
        /// <summary>
        /// Country code "unknown."
        /// </summary>
        public const int UnknownCountryIndex = 223;
        public const int Padding = 2;
        public const int Spacing = 3;
        /// <summary>
        /// Height factor that FitFlagSize applies on desktop (or unset) platforms, so a 35-unit
        /// margin gives a 28-unit-high flag.
        /// </summary>
        public const float LargeScale = 0.8f;
        public const float HalfScale = 0.5f;
        public const float FullScale = 1f;

        /// <summary>
        /// Read only through GetTexturePath, which LoadFlags uses both for its path check and for
        /// the actual load.
        /// </summary>
        public const string TexturePath = "Content/Common/Misc/CountryFlags.png";

        /// <summary>
        /// One texture shared by every draw call. Null until LoadFlags succeeds, set back to null
        /// on a failed load or by Unload, and its bounds and tint are overwritten by each draw.
        /// </summary>
        private ManagedTexture FlagTexture;

        /// <summary>
        /// Written together with OffsetY and Enabled by SetLayout.
        /// </summary>
        public float OffsetX;
        public float OffsetY;

        private GameContext Context;
        private DisplaySettings Settings;

        /// <summary>
        /// Lookup methods loop up to CountryCount rather than countries.Length, so this array must
        /// hold at least CountryCount entries. The position found in the array is what the index
        /// methods return. The third argument, SpriteIndex, separately picks the flag cell in the
        /// sheet.
        /// </summary>
        public readonly CountryEntry[] countries = new CountryEntry[]{
                 new CountryEntry("Afghanistan","AF", 0),
                 new CountryEntry("Albania","AL",1),
                 new CountryEntry("Algeria","DZ",2),
                 new CountryEntry("American Samoa","AS",3),
                 new CountryEntry("Andorra","AD",4),
                 new CountryEntry("Angola","AO",5),
                 new CountryEntry("Anguilla","AI",6),
                 new CountryEntry("Antarctica","AQ",7),
                 new CountryEntry("Antigua & Barbuda","AG",8),
                 new CountryEntry("Argentina","AR",9),
                 new CountryEntry("Armenia","AM",10),
                 new CountryEntry("Aruba","AW",11),
                 new CountryEntry("Australia","AU",12),
                 new CountryEntry("Austria","AT",13),
                 new CountryEntry("Azerbaijan","AZ",14),
                 new CountryEntry("Bahamas","BS",15),
                 new CountryEntry("Bahrain","BH",16),
                 new CountryEntry("Bangladesh","BD",17),
                 new CountryEntry("Barbados","BB",18),
                 new CountryEntry("Belarus","BY",19),
                 new CountryEntry("Belgium","BE",20),
                 new CountryEntry("Belize","BZ",21),
                 new CountryEntry("Benin","BJ",22),
                 new CountryEntry("Bermuda","BM",23),
                 new CountryEntry("Bhutan","BT",24),
                 new CountryEntry("Bolivia","BO",25),
                 new CountryEntry("Bosnia & Herzegovina","BA",26),
                 new CountryEntry("Botswana","BW",27),
                 new CountryEntry("Brazil","BR",28),
                 new CountryEntry("Brunei","BN",29),
                 new CountryEntry("Bulgaria","BG",30),
                 new CountryEntry("Burkina Faso","BF",31),
                 new CountryEntry("Burundi","BI",32),
                 new CountryEntry("Cambodia","KH",33),
                 new CountryEntry("Cameroon","CM",34),
                 new CountryEntry("Canada","CA",35),
                 new CountryEntry("Cape Verde","CV",36),
                 new CountryEntry("Cayman Islands","KY",37),
                 new CountryEntry("Central African Republic","CF",38),
                 new CountryEntry("Chad","TD",39),
                 new CountryEntry("Chile","CL",40),
                 new CountryEntry("China","CN",41),
                 new CountryEntry("Colombia","CO",42),
                 new CountryEntry("Comoros","KM",43),
                 new CountryEntry("Congo","CG",44),
                 new CountryEntry("Congo, The Democratic Republic of The","CD",45),
                 new CountryEntry("Cook Islands","CK",46),
                 new CountryEntry("Costa Rica","CR",47),
                 new CountryEntry("Cote d'Ivoire","CI",48),
                 new CountryEntry("Croatia","HR",49),
                 new CountryEntry("Cuba","CU",50),
                 new CountryEntry("Cyprus","CY",51),
                 new CountryEntry("Czech Republic","CZ",52),
                 new CountryEntry("Denmark","DK",53),
                 new CountryEntry("Djibouti","DJ",54),
                 new CountryEntry("Dominica","DM",55),
                 new CountryEntry("Dominican Republic","DO",56),
                 new CountryEntry("Ecuador","EC",57),
                 new CountryEntry("Egypt","EG",58),
                 new CountryEntry("El Salvador","SV",59),
                 new CountryEntry("England","GB",60),
                 new CountryEntry("Equatorial Guinea","GQ",61),
                 new CountryEntry("Eritrea","ER",62),
                 new CountryEntry("Estonia","EE",63),
                 new CountryEntry("Ethiopia","ET",64),
                 new CountryEntry("Fiji","FJ",65),
                 new CountryEntry("Finland","FI",66),
                 new CountryEntry("France","FR",67),
                 new CountryEntry("Gabon","GA",68),
                 new CountryEntry("Gambia","GM",69),
                 new CountryEntry("Georgia","GE",70),
                 new CountryEntry("Germany","DE",71),
                 new CountryEntry("Ghana","GH",72),
                 new CountryEntry("Gibraltar","GI",73),
                 new CountryEntry("Greece","GR",74),
                 new CountryEntry("Greenland","GL",75),
                 new CountryEntry("Grenada","GD",76),
                 new CountryEntry("Guadeloupe","GP",77),
                 new CountryEntry("Guam","GU",78),
                 new CountryEntry("Guatemala","GT",79),
                 new CountryEntry("Guinea","GN",80),
                 new CountryEntry("Guinea-Bissau","GW",81),
                 new CountryEntry("Guyana","GY",82),
                 new CountryEntry("Haiti","HT",83),
                 new CountryEntry("Honduras","HN",84),
                 new CountryEntry("Hong Kong","HK",85),
                 new CountryEntry("Hungary","HU",86),
                 new CountryEntry("Iceland","IS",87),
                 new CountryEntry("India","IN",88),
                 new CountryEntry("Indonesia","ID",89),
                 new CountryEntry("Iran","IR",90),
                 new CountryEntry("Iraq","IQ",91),
                 new CountryEntry("Ireland","IE",92),
                 new CountryEntry("Isle of Man","IM",93),
                 new CountryEntry("Israel","IL",94),
                 new CountryEntry("Italy","IT",95),
                 new CountryEntry("Jamaica","JM",96),
                 new CountryEntry("Japan","JP",97),
                 new CountryEntry("Jordan","JO",98),
                 new CountryEntry("Kazakhstan","KZ",99),
                 new CountryEntry("Kenya","KE",100),
                 new CountryEntry("Kiribati","KI",101),
                 new CountryEntry("North Korea","KP",102),
                 new CountryEntry("South Korea","KR",103),
                 new CountryEntry("Kuwait","KW",104),
                 new CountryEntry("Kyrgyzstan","KG",105),
                 new CountryEntry("Laos","LA",106),
                 new CountryEntry("Latvia","LV",107),
                 new CountryEntry("Lebanon","LB",108),
                 new CountryEntry("Lesotho","LS",109),
                 new CountryEntry("Liberia","LR",110),
                 new CountryEntry("Libya","LY",111),
                 new CountryEntry("Liechtenstein","LI",112),
                 new CountryEntry("Lithuania","LT",113),
                 new CountryEntry("Luxembourg","LU",114),
                 new CountryEntry("Macao","MO",115),
                 new CountryEntry("Macedonia","MK",116),
                 new CountryEntry("Madagascar","MG",117),
                 new CountryEntry("Malawi","MW",118),
                 new CountryEntry("Malaysia","MY",119),
                 new CountryEntry("Maldives","MV",120),
                 new CountryEntry("Mali","ML",121),
                 new CountryEntry("Malta","MT",122),
                 new CountryEntry("Marshall Islands","MH",123),
                 new CountryEntry("Martinique","MQ",124),
                 new CountryEntry("Mauritania","MR",125),
                 new CountryEntry("Mauritius","MU",126),
                 new CountryEntry("Mexico","MX",127),
                 new CountryEntry("Micronesia","FM",128),
                 new CountryEntry("Moldova","MD",129),
                 new CountryEntry("Monaco","MC",130),
                 new CountryEntry("Mongolia","MN",131),
                 new CountryEntry("Montenegro","ME",132),
                 new CountryEntry("Montserrat","MS",133),
                 new CountryEntry("Morocco","MA",134),
                 new CountryEntry("Mozambique","MZ",135),
                 new CountryEntry("Myanmar","MM",136),
                 new CountryEntry("Namibia","NA",137),
                 new CountryEntry("Nauru","NR",138),
                 new CountryEntry("Nepal","NP",139),
                 new CountryEntry("Netherlands","NL",140),
                 new CountryEntry("Netherlands Antilles","AN",141),
                 new CountryEntry("New Caledonia","NC",67),
                 new CountryEntry("New Zealand","NZ",143),
                 new CountryEntry("Nicaragua","NI",144),
                 new CountryEntry("Niger","NE",145),
                 new CountryEntry("Nigeria","NG",146),
                 new CountryEntry("Northern Ireland","G2",147),
                 new CountryEntry("Norway","NO",148),
                 new CountryEntry("Oman","OM",149),
                 new CountryEntry("Pakistan","PK",150),
                 new CountryEntry("Palau","PW",151),
                 new CountryEntry("Palestineian Territory, Occupied","PS",152),
                 new CountryEntry("Panama","PA",153),
                 new CountryEntry("Papua New Guinea","PG",154),
                 new CountryEntry("Paraguay","PY",155),
                 new CountryEntry("Peru","PE",156),
                 new CountryEntry("Philippines","PH",157),
                 new CountryEntry("Poland","PL",158),
                 new CountryEntry("Portugal","PT",159),
                 new CountryEntry("Puerto Rico","PR",160),
                 new CountryEntry("Qatar","QA",161),
                 new CountryEntry("Reunion","RE",162),
                 new CountryEntry("Romania","RO",163),
                 new CountryEntry("Russian Federation","RU",164),
                 new CountryEntry("Rwanda","RW",165),
                 new CountryEntry("St Kitts & Nevis","KN",166),
                 new CountryEntry("St Lucia","LC",167),
                 new CountryEntry("St Vincent & The Grenadines","VC",168),
                 new CountryEntry("Samoa","WS",169),
                 new CountryEntry("San Marino","SM",170),
                 new CountryEntry("Sao Tome & Principe","ST",171),
                 new CountryEntry("Saudi Arabia","SA",172),
                 new CountryEntry("Scotland","G3",173),
                 new CountryEntry("Senegal","SN",174),
                 new CountryEntry("Serbia","RS",175),
                 new CountryEntry("Seychelles","SC",176),
                 new CountryEntry("Sierra Leone","SL",177),
                 new CountryEntry("Singapore","SG",178),
                 new CountryEntry("Slovakia","SK",179),
                 new CountryEntry("Slovenia","SI",180),
                 new CountryEntry("Solomon Islands","SB",181),
                 new CountryEntry("Somalia","SO",182),
                 new CountryEntry("South Africa","ZA",183),
                 new CountryEntry("Spain","ES",184),
                 new CountryEntry("Sri Lanka","LK",185),
                 new CountryEntry("Sudan","SD",186),
                 new CountryEntry("Suriname","SR",187),
                 new CountryEntry("Swaziland","SZ",188),
                 new CountryEntry("Sweden","SE",189),
                 new CountryEntry("Switzerland","CH",190),
                 new CountryEntry("Syria","SY",191),
                 new CountryEntry("Taiwan","TW",192),
                 new CountryEntry("Tajikistan","TJ",193),
                 new CountryEntry("Tanzania","TZ",194),
                 new CountryEntry("Thailand","TH",195),
                 new CountryEntry("Timor-Leste","TL",196),
                 new CountryEntry("Togo","TG",197),
                 new CountryEntry("Tonga","TO",198),
                 new CountryEntry("Trinidad & Tobago","TT",199),
                 new CountryEntry("Tunisia","TN",200),
                 new CountryEntry("Turkey","TR",201),
                 new CountryEntry("Turkmenistan","TM",202),
                 new CountryEntry("Turks & Caicos Islands","TC",203),
                 new CountryEntry("Tuvalu","TV",204),
                 new CountryEntry("Uganda","UG",205),
                 new CountryEntry("Ukraine","UA",206),
                 new CountryEntry("United Arab Emirates","AE",207),
                 new CountryEntry("United States","US",208),
                 new CountryEntry("Uruguay","UY",209),
                 new CountryEntry("Uzbekistan","UZ",210),
                 new CountryEntry("Vanuatu","VU",211),
                 new CountryEntry("Vatican City","VA",212),
                 new CountryEntry("Venezuela","VE",213),
                 new CountryEntry("Viet Nam","VN",214),
                 new CountryEntry("Virgin Islands, British","VG",215),
                 new CountryEntry("Virgin Islands, U.S.","VI",216),
                 new CountryEntry("Wales","G4",217),
                 new CountryEntry("Western Sahara","EH",218),
                 new CountryEntry("Yemen","YE",219),
                 new CountryEntry("Zambia","ZM",220),
                 new CountryEntry("Zimbabwe","ZW",221)
        };

        /// <summary>
        /// Starts true and is changed by SetLayout.
        /// </summary>
        public bool Enabled = true;

        /// <summary>
        /// Only stores the context and settings; no texture is created here, so FlagTexture stays
        /// null until the first LoadFlags call.
        /// </summary>
        public CountryFlags(GameContext context, DisplaySettings settings)
        {
            this.Context = context;
            this.Settings = settings;
        }

        /// <summary>
        /// Overwrites all three layout values at once; omitted offsets reset to zero rather than
        /// keeping earlier values.
        /// </summary>
        public void SetLayout(bool enabled, float offsetX = 0f, float offsetY = 0f)
        {
            this.Enabled = enabled;
            this.OffsetX = offsetX;
            this.OffsetY = offsetY;
        }

        public string GetTexturePath()
        {
            return TexturePath;
        }
        /// <summary>
        /// Returns true when CacheKey.a() is false, when input is null, when input.g().h() is
        /// false, or when input.h() differs from CacheKey. Only if all of those checks pass does it
        /// attempt to load the flags, and it then returns whether that load succeeded.
        /// </summary>
        public bool IsBlockedBy(WindowInput input)
        {
            if (!CacheKey.a())
            {
                return true;
            }
            if (input == null || !input.g().h() || input.h() != CacheKey)
            {
                return true;
            }
            return TryLoad();
        }
        /// <summary>
        /// Forwards to TryLoad.
        /// </summary>
        public bool a() => TryLoad();
        /// <summary>
        /// Same as LoadFlags but drops the LoadedNow flag; true means the texture is available,
        /// whether it was already loaded or just loaded.
        /// </summary>
        public bool TryLoad()
        {
            bool LoadedNow;
            if (!LoadFlags(out LoadedNow))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Forwards to LoadFlags.
        /// </summary>
        public bool A(out bool LoadedNow) => LoadFlags(out LoadedNow);
        /// <summary>
        /// Returns true if the texture is usable after the call; LoadedNow is true only when this
        /// call performed the load, and false when the texture was already present or the load
        /// failed.
        /// </summary>
        public bool LoadFlags(out bool LoadedNow)
        {
            // We either have the flags or we don't.
            if (this.FlagTexture != null && this.FlagTexture.HasTexture())
            {
                LoadedNow = false;
                return true;
            }

            // When StringUtil.A reports true for the path, the texture is dropped and nothing is
            // loaded.
            if (StringUtil.A(GetTexturePath()))
            {
                Log.c((Log.LogCategory)null);
                FlagTexture = null;
                LoadedNow = false;
                return false;
            }

            // A ManagedTexture object that exists but has no texture is reused for the retry; a
            // new one is made only when the field is null.
            if (this.FlagTexture == null)
            {
                FlagTexture = new ManagedTexture(Context, "CountryFlags", false);
            }

            // On a failed load the field is cleared, so the next call starts again with a fresh
            // ManagedTexture.
            if (!this.FlagTexture.LoadTexture(this.GetTexturePath(), true, ManagedTexture.AlphaType.FileAlpha))
            {
                this.FlagTexture = null;
                LoadedNow = false;
                return false;
            }
            LoadedNow = true;
            return true;
        }
        /// <summary>
        /// Forwards to Unload.
        /// </summary>
        public void B() => Unload();
        /// <summary>
        /// Only drops this instance's reference; later draws return early and GetLoadedSprite
        /// returns null until LoadFlags runs again.
        /// </summary>
        public void Unload()
        {
            this.FlagTexture = null;
        }
        /// <summary>
        /// Looks up Context.QM with the UK-to-GB conversion on. The result is therefore either a
        /// table position (0 to 221) or -1 after logging; UnknownCountryIndex is never returned
        /// here. For example, "UK" resolves through "GB" to 60.
        /// </summary>
        public int FindLocalCountryIndex()
        {
            int x = FindIndexByCode(Context.QM, true);
            if (x < 0)
            {
                Log.e("Could not get local country pos");
                return -1;
            }
            return x;
        }
        /// <summary>
        /// Falls back to the same "(Unknown Country)" text used by GetCountryName when the local
        /// code is not found.
        /// </summary>
        public string GetLocalCountryName()
        {
            int x = FindLocalCountryIndex();
            if (x < 0)
            {
                return "(Unknown Country)";
            }
            return countries[x].Name;
        }
        /// <summary>
        /// Returns "??" when no local country is found, matching GetCountryCode's out-of-range
        /// result.
        /// </summary>
        public string GetLocalCountryCode()
        {
            int x = FindLocalCountryIndex();
            if (x < 0)
            {
                return "??";
            }
            return countries[x].Code;
        }

        public int GetCountryCount()
        {
            return CountryFlags.CountryCount;
        }

        /// <summary>
        /// Only positions 0 to CountryCount-1 map to a name. 222 (CountryCount) and 223
        /// (UnknownCountryIndex) both give "(Unknown Country)".
        /// </summary>
        public string GetCountryName(int I, MenuItem Format = null, object FormatObj = null)
        {
            if ((I >= 0) && I < CountryFlags.CountryCount)
            {
                return countries[I].Name;
            }
            else
            {
                return "(Unknown Country)";
            }

        }
        /// <summary>
        /// Same bounds as GetCountryName; for example -1, 222 and 223 all return "??".
        /// </summary>
        public string GetCountryCode(int I)
        {
            if ((I >= 0) && I < CountryFlags.CountryCount)
            {
                return countries[I].Code;
            }
            else
            {
                return "??";
            }
        }
        /// <summary>
        /// Linear search returning the first entry whose name matches under StringUtil.A. Null
        /// input and input for which StringUtil.A(name) is true both log and return "??" without
        /// searching.
        /// </summary>
        public string GetCodeForName(string name)
        {
            if (name == null || StringUtil.A(name))
            {
                Log.B((Log.LogCategory)null);
                return "??";
            }
            for (var i = 0; i < CountryFlags.CountryCount; i ++)
            {
                if (StringUtil.A(countries[i].Name, name))
                {
                    return countries[i].Code;
                }
            }
            // Only after the table search fails: "United Kingdom" is answered by retrying with
            // "England", so it yields "GB".
            if (StringUtil.A(name, "United Kingdom"))
            {
                return GetCodeForName("England");
            }
            Log.C("Name [" + name + " not found.");
            return "??";
        }
        /// <summary>
        /// Reverse of GetCodeForName, with the same early rejection of null or StringUtil.A-flagged
        /// input.
        /// </summary>
        public string GetNameForCode(string code)
        {
            if (code == null || StringUtil.A(code))
            {
                Log.B((Log.LogCategory)null);
                return "(Unknown Country)";
            }
            for (var i = 0; i < CountryFlags.CountryCount; i++)
            {
                if (StringUtil.A(countries[i].Code, code))
                {
                    return countries[i].Name;
                }
            }
            // "UK" is not a code in the table, so it is resolved by retrying with "GB", which
            // returns "England".
            if (StringUtil.A(code, "UK"))
            {
                return GetNameForCode("GB");
            }
            Log.C("Code [" + code + "] not found.");
            return "(Unknown Country)";
        }
        /// <summary> Retrieve the position in the table that this item is located.
        /// </summary>
        /// <param name="name">The name of the country (Exact English equivalent)</param>
        /// <returns>The position this country is located, -1 is invalid.</returns>
        public int FindIndexByName(string name)
        {
            if (name == null || StringUtil.A(name))
            {
                Log.B((Log.LogCategory)null);
                return -1;
            }
            for (var i = 0; i < CountryFlags.CountryCount; i++)
            {
                if (StringUtil.A(name, countries[i].Name))
                {
                    return i;
                }
            }
            if (StringUtil.A(name, "United Kingdom"))
            {
                return FindIndexByName("England");
            }
            Log.C("Name [" + name + " not found.");
            return -1;
        }
        /// <summary> Retrieve the position in the table that this item is located.
        /// </summary>
        /// <param name="code">The Country Code (2 Characters) of the item we want.</param>
        /// <returns>The position this country is located, -1 is invalid.</returns>
        public int A(string code, bool ConvertGBCodeToUKCode) => FindIndexByCode(code, ConvertGBCodeToUKCode);
        /// <summary>
        /// Returns the first array position whose code matches, or -1 after logging. The only other
        /// possible result is UnknownCountryIndex, for "UK" with the conversion turned off.
        /// </summary>
        public int FindIndexByCode(string code, bool ConvertGBCodeToUKCode = true)
        {
            if (code == null || StringUtil.A(code))
            {
                Log.B((Log.LogCategory)null);
                return -1;
            }
            for (var i = 0; i < CountryFlags.CountryCount; i++)
            {
                if (StringUtil.A(countries[i].Code, code))
                {
                    return i;
                }
            }
            // Reached only when no entry's code matched. With the flag true "UK" becomes "GB"
            // (position 60); with it false the caller gets 223, which GetFlagTexCoords maps to the
            // unknown-country flag.
            if (StringUtil.A(code, "UK"))
            {
                if (ConvertGBCodeToUKCode)
                {
                    return FindIndexByCode("GB", true);
                }
                else
                {
                    return CountryFlags.UnknownCountryIndex;
                }
            }
            Log.C("Code [" + code + " not found.");
            return -1;
        }
        /// <summary>
        /// Just draws a flag in the given area.
        /// </summary>
        public void DrawFlag(int CouPos, in Dimension dim)
        {

            // Guards both the texture state and the index range. Index 222 passes this check but
            // is then rejected by GetFlagTexCoords, so only 0 to 221 and 223 actually draw.
            if ((this.FlagTexture == null) || (this.FlagTexture.HasTexture() == false) || (CouPos < 0) || (CouPos > CountryFlags.UnknownCountryIndex))
            {
                return;
            }

            TexCoords TextCod;
            if (!GetFlagTexCoords(CouPos, out TextCod))
            {
                return;
            }
            // Bounds must be set on the shared texture before drawing, because the previous draw
            // left its own rectangle there.
            FlagTexture.SetBounds(in dim);
            FlagTexture.DrawUvNoTint(ref TextCod, false);
        }
        /// <summary>
        /// Same steps as the Dimension overload, with the rectangle given as separate values.
        /// </summary>
        public void DrawFlag(int CouPos, float x, float y, float w, float h)
        {
            if ((this.FlagTexture == null) || (this.FlagTexture.HasTexture() == false) || (CouPos < 0) || (CouPos > CountryFlags.UnknownCountryIndex))
            {
                return;
            }

            TexCoords TextCod;
            if (!GetFlagTexCoords(CouPos, out TextCod))
            {
                return;
            }
            this.FlagTexture.SetBounds(x, y, w, h);
            this.FlagTexture.DrawUvNoTint(ref TextCod, false);
        }
        /// <summary>
        /// Sets the tint on the shared texture and then draws. The tint is not cleared here;
        /// ResetTint puts back opaque white.
        /// </summary>
        public void DrawFlagWithAlpha(int CouPos, in Dimension dim, float Alpha)
        {
            if (FlagTexture == null)
            {
                return;
            }
            FlagTexture.SetTintRgba(1f, 1f, 1f, Alpha);
            DrawFlag(CouPos, in dim);
        }
        /// <summary>
        /// Does nothing when no texture object exists, as after Unload or a failed load.
        /// </summary>
        public void ResetTint()
        {
            if (FlagTexture == null)
            {
                return;
            }
            FlagTexture.SetTintRgba(1f, 1f, 1f, 1f);
        }
        /// <summary>
        /// Each placement helper returns early on negative indices, leaving other range checks to
        /// DrawFlag. All of them size the flag from buttonDim.bay and set its vertical position to
        /// buttonDim.bax - FlagSize.bat; only the horizontal position differs. Here it is
        /// buttonDim.baX - FlagSize.baT.
        /// </summary>
        public void DrawFlagRightAligned(int Cou, in Dimension buttonDim, bool center)
        {
            if (Cou < 0)
            {
                return;
            }
            Size FlagSize;
            float UnitSpacer;
            Dimension NewFlagDimensions;
            FitFlagSize(buttonDim.bay, center, out FlagSize, out UnitSpacer);
            NewFlagDimensions = new Dimension(buttonDim.baX - FlagSize.baT, buttonDim.bax - FlagSize.bat, FlagSize);
            DrawFlag(Cou, in NewFlagDimensions);
        }
        /// <summary>
        /// Horizontal start is buttonDim.X plus the UnitSpacer returned by FitFlagSize.
        /// </summary>
        public void DrawFlagOnRight(int CouPos, in Dimension buttonDim, bool CentralizeLeftTop)
        {
            if (CouPos < 0)
            {
                return;
            }
            Size FlagSize;
            float UnitSpacer;
            Dimension NewFlagDimensions;
            FitFlagSize(buttonDim.bay, CentralizeLeftTop, out FlagSize, out UnitSpacer);
            NewFlagDimensions = new Dimension(buttonDim.X + UnitSpacer, buttonDim.bax - FlagSize.bat, FlagSize);
            DrawFlag(CouPos, in NewFlagDimensions);

        }
        /// <summary>
        /// Places the flag so that it ends UnitSpacer before buttonDim.X. For example, X = 100,
        /// spacer 5 and flag width 28 give a left edge of 67.
        /// </summary>
        public void DrawFlagOnLeft(int Cou, in Dimension buttonDim, bool center)
        {
            if (Cou < 0)
            {
                return;
            }
            Size FlagSize;
            float UnitSpacer;
            Dimension NewFlagDimensions;
            FitFlagSize(buttonDim.bay, center, out FlagSize, out UnitSpacer);
            NewFlagDimensions = new Dimension(buttonDim.X - UnitSpacer - FlagSize.W, buttonDim.bax - FlagSize.bat, FlagSize);
            DrawFlag(Cou, in NewFlagDimensions);
        }
        /// <summary>
        /// Left edge is buttonDim.bav minus the flag width and the spacer, so the flag's right edge
        /// sits UnitSpacer before bav.
        /// </summary>
        public void DrawFlagEndInside(int Cou, in Dimension buttonDim, bool center)
        {
            if (Cou < 0)
            {
                return;
            }
            Size FlagSize;
            float UnitSpacer;
            Dimension NewFlagDimensions;
            FitFlagSize(buttonDim.bay, center, out FlagSize, out UnitSpacer);
            NewFlagDimensions = new Dimension(buttonDim.bav - FlagSize.W - UnitSpacer, buttonDim.bax - FlagSize.bat, FlagSize);
            DrawFlag(Cou, in NewFlagDimensions);
        }
        /// <summary>
        /// Left edge starts UnitSpacer after buttonDim.bav.
        /// </summary>
        public void DrawFlagOutsideRight(int Cou, in Dimension buttonDim, bool center)
        {
            if (Cou < 0)
            {
                return;
            }
            Size FlagSize;
            float UnitSpacer;
            Dimension NewFlagDimensions;
            FitFlagSize(buttonDim.bay, center, out FlagSize, out UnitSpacer);
            NewFlagDimensions = new Dimension(buttonDim.bav + UnitSpacer, buttonDim.bax - FlagSize.bat, FlagSize);
            DrawFlag(Cou, in NewFlagDimensions);
        }
        /// <summary>
        /// Forwards to FitFlagSize.
        /// </summary>
        public void A(Size Button, bool Center, out Size FlagSize, out float UnitSpacer) => FitFlagSize(Button, Center, out FlagSize, out UnitSpacer);
        /// <summary>
        /// Computes a flag size for a button size and the gap to leave next to it. It first picks a
        /// base margin by platform, then shrinks the flag to fit the button's width (minus two
        /// gaps) and height. When Center is true it finally scales the flag so that one side fills
        /// the available space. Callers use UnitSpacer to offset the flag's position.
        /// </summary>
        public void FitFlagSize(Size Button, bool Center, out Size FlagSize, out float UnitSpacer)
        {
            float FixedMarginSize;
            try
            {
                // Base margins: phone 60, other mobile 40, non-mobile 35, each with a 5-unit
                // spacer.
                if (Platform2.IsMobileDetected())
                {
                    if (Platform2.IsPhoneDetected())
                    {
                        if (Context.al())
                        {
                            FixedMarginSize = 60;
                            UnitSpacer = 5;
                        }
                        else
                        {
                            FixedMarginSize = 60;
                            UnitSpacer = 5;
                        }
                    }
                    else if (Context.al())
                    {
                        FixedMarginSize = 40;
                        UnitSpacer = 5;
                    }
                    else
                    {
                        FixedMarginSize = 40;
                        UnitSpacer = 5;
                    }
                }
                else
                {
                    FixedMarginSize = 35;
                    UnitSpacer = 5;
                }
            }
            catch (Exception e)
            {
                // If the platform checks throw, the exception is logged and a smaller 20-unit
                // margin with a 2-unit spacer is used so that sizing can continue.
                Log.A(e, (string)null);
                FixedMarginSize = 20;
                UnitSpacer = 2;
            }
            // Width is the margin times Context.QB.tQ. Height is the margin times 0.8 on desktop
            // or unset platforms, otherwise times 0.5 or 1 depending on Context.al(). For example,
            // on desktop a margin of 35 gives a height of 28.
            if (Platform2.IsDesktopOrUnset())
            {
                FlagSize = new Size(FixedMarginSize * Context.QB.tQ, FixedMarginSize * LargeScale);
            }
            else
            {
                if(Context.al())
                {
                    FlagSize = new Size(FixedMarginSize * Context.QB.tQ, FixedMarginSize * 0.5f);
                }
                else
                {
                    FlagSize = new Size(FixedMarginSize * Context.QB.tQ, FixedMarginSize * 1f);

                }
            }

            // Leaves room for a spacer on both sides; for example, a 100-wide button with spacer 5
            // leaves 90.
            Button.W -= (UnitSpacer * 2);
            if ((Button.W > 0) && (Button.H > 0))
            {
                // Each pass scales width and height by the same factor, so the aspect ratio is
                // kept. For example, a 35x28 flag in a 90x20 space: the width fits, and the height
                // factor 20/28 gives about 25x20.
                for (var i = 0; i < 2; i++)
                {
                    if (FlagSize.W > Button.W)
                    {
                        float Diff = Button.W / FlagSize.W;
                        FlagSize.W *= Diff;
                        FlagSize.H *= Diff;
                    }
                    if (FlagSize.H > Button.H)
                    {
                        float Diff = Button.H / FlagSize.H;
                        FlagSize.W *= Diff;
                        FlagSize.H *= Diff;
                    }
                }
            }
            // P1 scales the flag so that its width equals the space, and P2 so that its height
            // does. The first candidate that fits within the 0.001 rounding tolerance is kept.
            // Continuing the example, P1 would be 90x72 (too tall), so P2 = 25x20 is chosen.
            if (Center == true)
            {
                {
                    float MaxSize = 0.001f;
                    float p1,p2;
                    p1 = Button.W / FlagSize.W;
                    p2 = Button.H / FlagSize.H;
                    Size P1 = new Size(FlagSize.W * p1,FlagSize.H * p1);
                    Size P2 = new Size(FlagSize.W * p2, FlagSize.H * p2);
                    if ((P1.W <= (Button.W + MaxSize))
                        && (P1.H <= (Button.H + MaxSize)))
                    {
                        FlagSize = P1;
                        return;
                    }
                    if ((P2.W <= (Button.W + MaxSize))
                        && (P2.H <= (Button.H + MaxSize)))
                    {
                        FlagSize = P2;
                        return;
                    }


                    // Reached only when neither candidate fits; FlagSize keeps the value from the
                    // shrinking passes.
                    Log.e("Could not fill to max size.");

                }
            }


        }
        /// <summary>
        /// Reads the texture area of the flag from the 16 x 16 flag image.
        /// The unknown country index selects the flag used for an unknown country.
        /// </summary>
        public bool A(int Cou, out TexCoords TexCoords) => GetFlagTexCoords(Cou, out TexCoords);
        /// <summary>
        /// Maps a table position to a cell of the 16x16 sprite sheet, laid out row by row, and
        /// returns UV coordinates in 0 to 1. Positions 0 to 221 use their entry's SpriteIndex; 223
        /// uses cell 223 directly; anything else returns false.
        /// </summary>
        public bool GetFlagTexCoords(int Cou, out TexCoords TexCoords)
        {
            // Assigned before any early return, so callers always receive a defined value even
            // when the result is false.
            TexCoords = new TexCoords();
            if (Cou < 0)
            {
                return false;
            }
            int N;
            if (Cou < CountryFlags.CountryCount)
            {
                N = countries[Cou].SpriteIndex;
            }
            else if(Cou == CountryFlags.UnknownCountryIndex)
            {
                N = CountryFlags.UnknownCountryIndex;
            }
            else
            {
                return false;
            }
            // For example, Canada's SpriteIndex 35 gives row 2, column 3, so U runs 0.1875 to 0.25
            // and V runs 0.125 to 0.1875. The unknown index 223 gives row 13, column 15.
            int Row = N / 16;
            int Column = N - (Row * 16);
            if (Column < 0 || Column >= 16)
            {
                return false;
            }
            // A cell number of 256 or more would fall outside the 16 rows and is rejected.
            if (Row < 0 || Row >= 16)
            {
                return false;
            }
            float Cols = 1.0f / 16;
            float Rows = 1.0f / 16;
            TexCoords.TU1 = (Column * Cols);
            TexCoords.TV1 = (Row * Rows);
            TexCoords.TU2 = TexCoords.TU1 + Cols;
            TexCoords.TV2 = TexCoords.TV1 + Rows;
            return true;
        }
        public ManagedTexture E() => GetLoadedSprite();
        /// <summary>
        /// Returns the texture only while it is loaded. A null field and a loaded object without a
        /// texture log differently, and both return null.
        /// </summary>
        public ManagedTexture GetLoadedSprite()
        {
            if (FlagTexture == null)
            {
                Log.b((Log.LogCategory)null);
                return null;
            }
            if (!FlagTexture.HasTexture())
            {
                Log.h(null);
                return null;
            }
            return FlagTexture;
        }

        /// <summary>
        /// One instance shared by all CountryFlags objects; IsBlockedBy checks it and compares
        /// input.h() against it.
        /// </summary>
        public static readonly Tutorials.CacheKey CacheKey = new Tutorials.CacheKey("mCTY");

        /// <summary>
        /// One table row: display name, two-character code, and the sprite-sheet cell number that
        /// GetFlagTexCoords turns into UVs.
        /// </summary>
        public struct CountryEntry
        {
            public string Name;
            public string Code;
            public short SpriteIndex;
            public CountryEntry(string name, string code, short spriteIndex)
            {
                Name = name;
                Code = code;
                SpriteIndex = spriteIndex;
            }
        }
    }
}
