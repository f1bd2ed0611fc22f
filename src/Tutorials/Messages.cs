using System.Runtime.InteropServices;

namespace Tutorials
{
    public static class Messages
    {
        public const int LongTextLength = 512;

        public const int ShortTextLength = 128;

        public enum Platform2
        {

            Variant0 = 0,
            Variant2 = 2,
            Variant4 = 4,
            Variant6 = 6,
            Variant8 = 8,
            Variant10 = 10,

            Variant1 = 1,
            Variant3 = 3,
            Variant5 = 5,
            Variant7 = 7,
            Variant9 = 9,
            Variant11 = 11,

        }

        public struct NameRecord
        {

            public Platform2 PlatformKind;

            public byte Major;

            public byte Minor;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = LongTextLength)]
            public byte[] TextBytes;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(515);
                num.A((byte)this.PlatformKind);
                num.A(this.Major);
                num.A(this.Minor);
                num.A(this.TextBytes, new uint?(LongTextLength));
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref NameRecord pErrorInfo)
            {
                pErrorInfo.PlatformKind = (Platform2)reader.A();
                pErrorInfo.Major = reader.A();
                pErrorInfo.Minor = reader.A();
                pErrorInfo.TextBytes = reader.A(LongTextLength);
                return true;
            }

            public string GetText()
            {
                return Utility.NullTerminatedToString(this.TextBytes);
            }

            public void SetText(string err)
            {
                this.TextBytes = Utility.StringToFixedBytes(err, LongTextLength, true);
            }

            public override string ToString()
            {
                if (Minor != 0)
                {
                    return "(" + Major.ToString() + ", " + Minor.ToString() + "): " + this.GetText();
                }
                else if (Major != 0)
                {
                    return "(" + Major.ToString() + "): " + this.GetText();
                }
                else
                {
                    return this.GetText();
                }
            }
        }


        public struct VersionReply
        {

            public Platform2 PlatformKind;

            public ushort ServerVersion;

            public ushort ReleaseVersion;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(5);
                num.A((byte)this.PlatformKind);
                num.A(this.ServerVersion);
                num.A(this.ReleaseVersion);
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref VersionReply pVersionInfo)
            {
                pVersionInfo.PlatformKind = (Platform2)reader.A();
                pVersionInfo.ServerVersion = reader.c();
                pVersionInfo.ReleaseVersion = reader.c();
                return true;
            }

            public override string ToString()
            {
                return string.Format("Version [ S: {0}, R: {1} ]", ServerVersion, ReleaseVersion);
            }
        }


        public struct OkReply
        {

            public Platform2 PlatformKind;

            public byte Major;

            public byte Minor;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(3);
                num.A((byte)this.PlatformKind);
                num.A(this.Major);
                num.A(this.Minor);
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref OkReply pOkInfo)
            {
                pOkInfo.PlatformKind = (Platform2)reader.A();
                pOkInfo.Major = reader.A();
                pOkInfo.Minor = reader.A();
                return true;
            }

            public override string ToString()
            {
                if (Minor != 0)
                {
                    return "OK (" + Major.ToString() + ", " + Minor.ToString() + ")";
                }
                else if (Major != 0)
                {
                    return "OK (" + Major.ToString() + ")";
                }
                else
                {
                    return "OK";
                }
            }
        }


        public struct ErrorReply
        {

            public Platform2 PlatformKind;

            public byte Major;

            public byte Minor;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = ShortTextLength)]
            public byte[] TextBytes;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(131);
                num.A((byte)this.PlatformKind);
                num.A(this.Major);
                num.A(this.Minor);
                num.A(this.TextBytes, new uint?(ShortTextLength));
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref ErrorReply pErrorInfo)
            {
                pErrorInfo.PlatformKind = (Platform2)reader.A();
                pErrorInfo.Major = reader.A();
                pErrorInfo.Minor = reader.A();
                pErrorInfo.TextBytes = reader.A(ShortTextLength);
                return true;
            }

            public string GetText()
            {
                return Utility.NullTerminatedToString(this.TextBytes);
            }

            public void SetText(string err)
            {
                this.TextBytes = Utility.StringToFixedBytes(err, ShortTextLength, true);
            }

            public override string ToString()
            {
                if (Minor != 0)
                {
                    return "Error (" + Major.ToString() + ", " + Minor.ToString() + "): " + this.GetText();
                }
                else if (Major != 0)
                {
                    return "Error (" + Major.ToString() + "): " + this.GetText();
                }
                else
                {
                    return "Error: " + this.GetText();
                }
            }
        }


        public struct GameInfo
        {

            public Platform2 PlatformKind;

            public ushort Group;

            public ushort GroupVersion;

            public byte PlayerSlot;

            public global::App.Options.HighScoreTable.ScoreCategory GroupCode;

            public uint Score;

            public global::App.Options.HighScoreTable.Range ScoreRange;

            public ushort Round;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(14);
                num.A((byte)this.PlatformKind);
                num.A(this.Group);
                num.A(this.GroupVersion);
                num.A(this.PlayerSlot);
                num.A((byte)this.GroupCode);
                num.A(this.Score);
                num.A((byte)this.ScoreRange);
                num.A(this.Round);
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref GameInfo pPlayInfo)
            {
                pPlayInfo.PlatformKind = (Platform2)reader.A();
                pPlayInfo.Group = reader.c();
                pPlayInfo.GroupVersion = reader.c();
                pPlayInfo.PlayerSlot = reader.A();
                pPlayInfo.GroupCode = (global::App.Options.HighScoreTable.ScoreCategory)reader.A();
                pPlayInfo.Score = reader.b();
                pPlayInfo.ScoreRange = (global::App.Options.HighScoreTable.Range)reader.A();
                pPlayInfo.Round = reader.c();
                return true;
            }

            public override string ToString()
            {
                return string.Format("G: {0}, GV:{1}, P:{2}, S: {3}, R:{4}", new object[]
                {
                    this.GroupCode,
                    this.GroupVersion,
                    (char)this.PlayerSlot,
                    this.Score,
                    this.ScoreRange
                });
            }
        }


        public struct TimeReply
        {

            public Platform2 PlatformKind;

            public uint Timestamp;

            public static int HeaderSize()
            {
                return 5;
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref TimeReply pUnlockAchievementAs)
            {
                pUnlockAchievementAs.PlatformKind = (Platform2)reader.A();
                pUnlockAchievementAs.Timestamp = reader.b();
                return true;
            }
        }


        public struct UserProfile
        {

            public ushort UserId;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] NameBytes;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] CountryBytes;

            public byte PlatformCode;

            public CalendarDate Identity;

            public int Major;

            public int Minor;

            public uint Build;

            public uint Revision;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] ExtraBytes;

            public void Write(AssemblyMarker.PacketWriter num)
            {
                num.A(this.UserId);
                num.A(this.NameBytes, new uint?(32u));
                num.A(this.CountryBytes, new uint?(3u));
                num.A(this.PlatformCode);
                num.A(this.Identity.B());
                num.A(this.Major);
                num.A(this.Minor);
                num.A(this.Build);
                num.A(this.Revision);
                num.A(this.ExtraBytes, new uint?(20u));
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref UserProfile pClientInfo)
            {
                pClientInfo.UserId = reader.c();
                pClientInfo.NameBytes = reader.A(32);
                pClientInfo.CountryBytes = reader.A(3);
                pClientInfo.PlatformCode = reader.A();
                pClientInfo.Identity.A(reader.b());
                pClientInfo.Major = reader.B();
                pClientInfo.Minor = reader.B();
                pClientInfo.Build = reader.b();
                pClientInfo.Revision = reader.b();
                pClientInfo.ExtraBytes = reader.A(20);
                return true;
            }

            public bool Validate()
            {
                if (!this.Identity.A(2000, true))
                {
                    return false;
                }
                if (UserId == 0)
                {
                    Common.Log.e("No user id");
                    return false;
                }
                if (this.NameBytes == null || this.NameBytes.Length == 0)
                {
                    Common.Log.e("No name");
                    return false;
                }
                if (this.CountryBytes == null || this.CountryBytes.Length == 0)
                {
                    Common.Log.e("No country code");
                    return false;
                }
                return true;
            }

            public string GetName()
            {
                return Utility.NullTerminatedToString(this.NameBytes);
            }

            public void SetName(string name)
            {
                this.NameBytes = Utility.StringToFixedBytes(name, 32, true);
            }

            public string GetCountryCode()
            {
                return Utility.NullTerminatedToString(this.CountryBytes);
            }

            public void SetCountryCode(string code)
            {
                this.CountryBytes = Utility.StringToFixedBytes(code, 3, true);
            }

            public string GetExtra()
            {
                return Utility.NullTerminatedToString(this.ExtraBytes);
            }

            public void SetExtra(string URI)
            {
                this.ExtraBytes = Utility.StringToFixedBytes(URI, 20, true);
            }

            public static int Size()
            {
                return 78;
            }

            public override string ToString()
            {
                string text = this.GetExtra();
                if (Common.StringUtil.a(text))
                {
                    text = " [ " + text + " ]";
                }
                return string.Format("{0} [ {1}, {2}, {3} ] [ P: {4}, Vs: [ {5}, {6}, {7}, {8} ]{9}", new object[]
                {
                    this.Identity,
                    this.GetName(),
                    this.GetCountryCode(),
                    this.UserId,
                    (char)this.PlatformCode,
                    this.Major,
                    this.Minor,
                    this.Build,
                    this.Revision,
                    text
                });
            }
        }


        public struct ExtendedUserProfile
        {

            public Platform2 PlatformKind;

            public ushort Session;

            public ushort Level;

            public byte PlatformCode;

            public global::App.Options.HighScoreTable.ScoreCategory GroupCode;

            public uint Seed;

            public ushort UserId;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] NameBytes;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] CountryBytes;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] ExtraBytes;

            public int Rank;

            public int Points;

            public uint Wins;

            public uint Losses;

            public sbyte Stat1;

            public sbyte Stat2;

            public sbyte Stat3;

            public sbyte Stat4;

            public CalendarDate Identity;

            public bool IsPremium;

            public byte[] ToBytes()
            {
                AssemblyMarker.PacketWriter num = new AssemblyMarker.PacketWriter(93);
                num.A((byte)PlatformKind);
                num.A(Session);
                num.A(Level);
                num.A(PlatformCode);
                num.A((byte)GroupCode);
                num.A(Seed);
                num.A(UserId);
                num.A(NameBytes, new uint?(32u));
                num.A(CountryBytes, new uint?(3u));
                num.A(ExtraBytes, new uint?(20u));
                num.A(Rank);
                num.A(Points);
                num.A(Wins);
                num.A(Losses);
                num.A(Stat1);
                num.A(Stat2);
                num.A(Stat3);
                num.A(Stat4);
                num.A(Identity.B());
                num.A(IsPremium);
                return num.A();
            }

            public static bool Read(AssemblyMarker.PacketReader reader, ref ExtendedUserProfile pClientInfo)
            {
                pClientInfo.PlatformKind = (Platform2)reader.A();
                pClientInfo.Session = reader.c();
                pClientInfo.Level = reader.c();
                pClientInfo.PlatformCode = reader.A();
                pClientInfo.GroupCode = (global::App.Options.HighScoreTable.ScoreCategory)reader.A();
                pClientInfo.Seed = reader.b();
                pClientInfo.UserId = reader.c();
                pClientInfo.NameBytes = reader.A(32);
                pClientInfo.CountryBytes = reader.A(3);
                pClientInfo.ExtraBytes = reader.A(20);
                pClientInfo.Rank = reader.B();
                pClientInfo.Points = reader.B();
                pClientInfo.Wins = reader.b();
                pClientInfo.Losses = reader.b();
                pClientInfo.Stat1 = reader.a();
                pClientInfo.Stat2 = reader.a();
                pClientInfo.Stat3 = reader.a();
                pClientInfo.Stat4 = reader.a();
                pClientInfo.Identity.A(reader.b());
                pClientInfo.IsPremium = reader.d();
                return true;
            }

            public bool Validate()
            {
                if (!this.Identity.A(2000, true))
                {
                    return false;
                }
                if (this.UserId == 0)
                {
                    Common.Log.e("No user id");
                    return false;
                }
                if (this.NameBytes == null || this.NameBytes.Length == 0)
                {
                    Common.Log.e("No name");
                    return false;
                }
                if (this.CountryBytes == null || this.CountryBytes.Length == 0)
                {
                    Common.Log.e("No country code");
                    return false;
                }
                if (this.PlatformCode != 87 && this.PlatformCode != 77 && this.PlatformCode != 109 && this.PlatformCode != 76 && this.PlatformCode != 73 && this.PlatformCode != 80 && this.PlatformCode != 65 && this.PlatformCode != 66 && this.PlatformCode != 98 && this.PlatformCode != 82 && this.PlatformCode != 114)
                {
                    Common.Log.e(string.Format("Unsupported platform {0}.", (int)this.PlatformCode));
                    return false;
                }

                if (this.Rank < 1)
                {
                    Common.Log.e(string.Format("Bad value {0}.", this.Rank));
                    return false;
                }
                return true;
            }

            public string GetName()
            {
                return Utility.NullTerminatedToString(this.NameBytes);
            }

            public void SetName(string name)
            {
                this.NameBytes = Utility.StringToFixedBytes(name, 32, true);
            }

            public string GetCountryCode()
            {
                return Utility.NullTerminatedToString(this.CountryBytes);
            }

            public void SetCountryCode(string code)
            {
                this.CountryBytes = Utility.StringToFixedBytes(code, 3, true);
            }

            public string GetExtra()
            {
                return Utility.NullTerminatedToString(this.ExtraBytes);
            }

            public void SetExtra(string URI)
            {
                this.ExtraBytes = Utility.StringToFixedBytes(URI, 20, true);
            }

            public override string ToString()
            {
                string text = this.GetExtra();
                if (Common.StringUtil.a(text))
                {
                    text = " [ " + text + " ]";
                }
                return string.Format("G: {0}, S: {1}, D:{2}, [ {3}, {4}, {5} ] [ P: {6}, Vs: [ {7}, {8}, {9}, {10} ]{11}", new object[]
                {
                    this.GroupCode,
                    this.Seed,
                    this.Identity,
                    this.GetName(),
                    this.GetCountryCode(),
                    this.UserId,
                    (char)this.PlatformCode,
                    this.Rank,
                    this.Points,
                    this.Wins,
                    this.Losses,
                    text
                });
            }
        }
    }
}
