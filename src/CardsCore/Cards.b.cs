using Microsoft.Xna.Framework;
using System;
using System.Runtime.InteropServices;

namespace CardsCore
{
    public partial class Cards
    {
        public enum CardBackStyle
        {
            Default = 0,
            Plain = 1,
            Raised = 2,
            Beveled = 3,
            Inset = 4,
            Framed = 5,
            Glossy = 6
        }
        public enum CardSpaceType
        {
            None = -1, 
            Blank, 
            Ace, 
            Two, 
            Three, 
            Four, 
            Five, 
            Six, 
            Seven, 
            Eight, 
            Nine, 
            Ten, 
            Jack, 
            Queen, 
            King, 
            Custom1, 
            Custom2
        }
        public enum CardSlot
        {
            Slot0,
            Slot1,
            Slot2,
            Slot3,
            Slot4,
            Slot5
        }
        public enum XFileType
        {
            DeckSide, 
            CardFace, 
            CardBack, 
            CardSpace, 
            LetterNone, 
            LetterA, 
            Letter2, 
            Letter3, 
            Letter4, 
            Letter5, 
            Letter6, 
            Letter7, 
            Letter8, 
            Letter9, 
            LetterT, 
            LetterJ, 
            LetterQ, 
            LetterK
        }
        public enum Suit
        {
            Unset = -1, 
            Hearts, 
            Spades, 
            Diamonds, 
            Clubs
        }
        public enum SuitColour
        {
            Unset = -1, 
            Red, 
            Black
        }
        public enum Rank
        {
            Unset = -1, 
            Zero, 
            AceLow, 
            Two, 
            Three, 
            Four, 
            Five, 
            Six, 
            Seven, 
            Eight, 
            Nine, 
            Ten, 
            Jack, 
            Queen, 
            King, 
            AceHigh
        }
        public enum PathType
        {
            DeckSideXfile, 
            CardFaceXfile, 
            CardBackXfile, 
            CardSpaceXfile, 
            CardFacePics, 
            CardSpacePic, 
            LettersPics
        }
        public struct CardAppearance
        {
            public Engine.ColourRGB BaseColour;
            public Cards.CardBackStyle BackStyle;
            public Engine.Size BorderSize;
            public Engine.ColourRGB HeartColour;
            public Engine.ColourRGB GreenColour;
            public Engine.ColourRGB DarkRedColour;
            public Engine.ColourRGB BlueColour;
            public Engine.Size Margin;
            public Engine.Dimension SpaceRect;
            public Engine.Dimension FaceRect;
            public Engine.Dimension ShadowRect;
            public Engine.Dimension TextRect;
            public Engine.Dimension IconRect;
            public bool HasShadow;
            public bool IsVisible;
            public float Spacing;
            public float Depth;
            public float Scale;
            public float DiamondsValue;
            public float SpadesValue;
            public float ClubsValue;
            public float HeartsValue;
            public sbyte Layer;
            public sbyte Flags;
            public sbyte Column;
            public sbyte Row;
            public sbyte Priority;
            public sbyte Alignment;
            public sbyte Variant;
            public sbyte Weight;
            public int Index;
            public CardAppearance(bool initialise) 
            {
                Spacing = 0f;
                IsVisible = false;
                BaseColour = Engine.Colour.White;
                FaceRect = new Engine.Dimension(0f, 0f, 1f / 2f, 0.742f);
                Column = 0;
                Row = 0;
                Scale = 1f;
                Layer = 0;
                SpaceRect = new Engine.Dimension(Cards.LV, Cards.LV, 1f, 1f);
                Index = 0;
                Flags = 0;
                HeartsValue = 0f;
                SpadesValue = 0f;
                DiamondsValue = 0f;
                ClubsValue = 0f;
                Margin = default(Engine.Size);
                HeartColour = new Engine.ColourRGB(1f, 0.3f, 0.2f);
                GreenColour = new Engine.ColourRGB(0.23f, 0.45f, 0.16f);
                DarkRedColour = new Engine.ColourRGB(Cards.LV, 0.13f, 0.13f);
                BlueColour = new Engine.ColourRGB(0.2f, 0.24f, 0.43f);
                HasShadow = false;
                Priority = 0;
                Weight = 1;
                ShadowRect = new Engine.Dimension(Cards.LV, 1f / 20f, 1f, 1f);
                Alignment = 0;
                Depth = 0f;
                BackStyle = Cards.CardBackStyle.Plain;
                BorderSize = new Engine.Size(1f, 1f);
                TextRect = new Engine.Dimension(0f, 0f, 0.85f, 1f);
                Variant = 2;
                IconRect = new Engine.Dimension(0.16f, 0.15f, 1f, 1f);
            }

            public float ValueForSuit(Cards.Suit suit)
            {
                switch (suit)
                {
                    case Suit.Hearts:
                    {
                        return HeartsValue;
                    }

                    case Suit.Spades:
                    {
                        return SpadesValue;
                    }

                    case Suit.Diamonds:
                    {
                        return DiamondsValue;
                    }

                    case Suit.Clubs:
                    {
                        return ClubsValue;
                    }

                    default:
                    {
                        global::Common.Log.e("Bad suit: " + suit.ToString());
                        return 0f;
                    }
                }
            }
        }
        public delegate string PathResolver(Cards.PathType p0);
        public delegate string XFileNameResolver(Cards.XFileType p0);
        public enum TextureFilenameType
        {
            CardBack, 
            FallbackCardBack, 
            CardShadow, 
            DeckSide, 
            CardSpaces, 
            CardOutline
        }
        public delegate string TextureLoader(global::Common.GameContext p0, Cards p1, Cards.TextureFilenameType p2, bool p3);
        public delegate void IndexAction(int p0);
        public delegate void SlotCallback(int p0);
        public delegate void SeedCallback(uint p0);
        public class CardRecord
        {
            public string Label;
            public global::App.Pictures.DataBuffer Buffer = new global::App.Pictures.DataBuffer();
            public bool IsSelected = false;
            public int SortKey = 0;
            public int Position = 0;
            public sbyte Kind;
        }
        public class CardAnimation
        {
            public CardGroup FromGroup;
            public CardGroup TargetGroup;
            public Microsoft.Xna.Framework.Vector3 StartPosition;
            public Microsoft.Xna.Framework.Vector3 StartRotation;
            public Microsoft.Xna.Framework.Vector3 EndPosition;
            public float Duration;
            public float ElapsedTime;
            public float Progress;
            public Microsoft.Xna.Framework.Vector3 CurrentPosition;
            public float Speed;
            public short SortOrder;
            public short Depth;
            public Card CurrentCard;
            public Card SourceCard;
            public Card TopCard;
            public sbyte CardIndex;
            public float Weight;
            public Microsoft.Xna.Framework.Vector3 Velocity;
            public Microsoft.Xna.Framework.Vector3 Offset;
            public Microsoft.Xna.Framework.Vector3 Pivot;
            public Microsoft.Xna.Framework.Vector3 MinBounds;
            public Microsoft.Xna.Framework.Vector3 MaxBounds;
            public Microsoft.Xna.Framework.Vector3 Scale;
            public bool IsFaceUp;
            public float Alpha;
            public Microsoft.Xna.Framework.Vector3 Tilt;
            public Microsoft.Xna.Framework.Vector3 AnchorPoint;
            public Microsoft.Xna.Framework.Vector3 TargetPoint;
            public int RankValue;
            public int SuitValue;
            public float Spin;
            public float Friction;
            public float Gravity;
            public float Bounce;
            public float Drag;
            public float Mass;
            public float Width;
            public float Height;
            public float Thickness;
            public float Radius;
            public sbyte Flags;
            public sbyte Mode;
            public sbyte State;
            public sbyte Phase;
            public double Timestamp;
        }
        public struct CardLayout
        {
            public short PosX1;
            public short PosY1;
            public short PosX2;
            public short PosY2;
            public float ScaleX1;
            public float ScaleY1;
            public float ScaleX2;
            public float ScaleY2;
            public short Margin1;
            public short Margin2;
            public short Margin3;
            public short Margin4;
            public short Border1;
            public short Border2;
            public short Border3;
            public short Border4;
            public short Pad1;
            public short Pad2;
            public short Pad3;
            public sbyte Kind;
            public bool IsFlipped;
        }
        private enum BorderStep
        {
            Step0,
            Step1,
            Step2,
            Step3,
            Step4,
            Step5,
            Step6,
            Step7,
            Step8,
            Step9,
            Step10,
            Step11,
            Step12,
            Step13,
            Step14,
            Step15,
            Step16,
            Step17
        }
        private enum BorderSide
        {
            Side0,
            Side1,
            Side2,
            Side3,
            Side4,
            Side5,
            Side6,
            Side7,
            Side8,
            Side9,
            Side10,
            Side11,
            Side12,
            Side13,
            Side14,
            Side15,
            Side16,
            Side17,
            Side18
        }
        private struct CardBorder
        {
            public float HorizontalOffset;
            public float VerticalOffset;
            public bool IsEnabled;
            public CardBorder(Cards.BorderStep step, Cards.BorderSide side, sbyte enabled)
            {
                this.HorizontalOffset = 0f;
                this.VerticalOffset = 0f;
                switch (step)
                {
                    case Cards.BorderStep.Step0:
                        this.HorizontalOffset = Cards.kw;
                        break;
                    case Cards.BorderStep.Step1:
                        this.HorizontalOffset = Cards.kX;
                        break;
                    case Cards.BorderStep.Step2:
                        this.HorizontalOffset = Cards.kx;
                        break;
                    case Cards.BorderStep.Step3:
                        this.HorizontalOffset = Cards.kY;
                        break;
                    case Cards.BorderStep.Step4:
                        this.HorizontalOffset = Cards.ky;
                        break;
                    case Cards.BorderStep.Step5:
                        this.HorizontalOffset = Cards.kZ;
                        break;
                    case Cards.BorderStep.Step6:
                        this.HorizontalOffset = Cards.kz;
                        break;
                    case Cards.BorderStep.Step7:
                        this.HorizontalOffset = Cards.LA;
                        break;
                    case Cards.BorderStep.Step8:
                        this.HorizontalOffset = Cards.La;
                        break;
                    case Cards.BorderStep.Step9:
                        this.HorizontalOffset = Cards.LB;
                        break;
                    case Cards.BorderStep.Step10:
                        this.HorizontalOffset = Cards.Lb;
                        break;
                    case Cards.BorderStep.Step11:
                        this.HorizontalOffset = Cards.LC;
                        break;
                    case Cards.BorderStep.Step12:
                        this.HorizontalOffset = Cards.Lc;
                        break;
                    case Cards.BorderStep.Step13:
                        this.HorizontalOffset = Cards.LD;
                        break;
                    case Cards.BorderStep.Step14:
                        this.HorizontalOffset = Cards.LE;
                        break;
                    case Cards.BorderStep.Step15:
                        this.HorizontalOffset = Cards.Le;
                        break;
                    case Cards.BorderStep.Step16:
                        this.HorizontalOffset = Cards.Lf;
                        break;
                    case Cards.BorderStep.Step17:
                        this.HorizontalOffset = Cards.LG;
                        break;
                    default:
                        global::Common.Log.c((global::Common.Log.LogCategory)null);
                        break;
                }

                switch (side)
                {
                    case Cards.BorderSide.Side0:
                        this.VerticalOffset = Cards.LH;
                        break;
                    case Cards.BorderSide.Side1:
                        this.VerticalOffset = Cards.Lh;
                        break;
                    case Cards.BorderSide.Side2:
                        this.VerticalOffset = Cards.LI;
                        break;
                    case Cards.BorderSide.Side3:
                        this.VerticalOffset = Cards.Li;
                        break;
                    case Cards.BorderSide.Side4:
                        this.VerticalOffset = Cards.LJ;
                        break;
                    case Cards.BorderSide.Side5:
                        this.VerticalOffset = Cards.Lj;
                        break;
                    case Cards.BorderSide.Side6:
                        this.VerticalOffset = Cards.LK;
                        break;
                    case Cards.BorderSide.Side7:
                        this.VerticalOffset = Cards.Lk;
                        break;
                    case Cards.BorderSide.Side8:
                        this.VerticalOffset = Cards.LL;
                        break;
                    case Cards.BorderSide.Side9:
                        this.VerticalOffset = Cards.Ll;
                        break;
                    case Cards.BorderSide.Side10:
                        this.VerticalOffset = Cards.LM;
                        break;
                    case Cards.BorderSide.Side11:
                        this.VerticalOffset = Cards.Lm;
                        break;
                    case Cards.BorderSide.Side12:
                        this.VerticalOffset = Cards.LN;
                        break;
                    case Cards.BorderSide.Side13:
                        this.VerticalOffset = Cards.Ln;
                        break;
                    case Cards.BorderSide.Side14:
                        this.VerticalOffset = Cards.LO;
                        break;
                    case Cards.BorderSide.Side15:
                        this.VerticalOffset = Cards.LP;
                        break;
                    case Cards.BorderSide.Side16:
                        this.VerticalOffset = Cards.Lp;
                        break;
                    case Cards.BorderSide.Side17:
                        this.VerticalOffset = Cards.Lq;
                        break;
                    case Cards.BorderSide.Side18:
                        this.VerticalOffset = Cards.LR;
                        break;
                    default:
                        global::Common.Log.c((global::Common.Log.LogCategory)null);
                        break;
                }

                this.IsEnabled = (enabled > 0);
            }

            public CardBorder(float horizontalOffset, float verticalOffset, sbyte enabled)
            {
                this.HorizontalOffset = horizontalOffset;
                this.VerticalOffset = verticalOffset;
                this.IsEnabled = (enabled > 0);
            }
        }
        public class DeckInfo
        {
            public string DeckName;
            private bool isBuiltIn;
            private string location;
            private bool isLocked;
            public DeckInfo(string deckName, bool builtIn, string deckLocation, bool locked)
            {
                this.DeckName = deckName;
                this.isBuiltIn = builtIn;
                this.location = deckLocation;
                this.isLocked = locked;
            }

            public bool ValidateDeck(bool checkSettings, bool checkWritable)
            {
                if (!this.IsUserDeck())
                {
                    global::Common.Log.e("Not a user deck.");
                    return false;
                }

                string text = this.GetDeckFolder();
                if (global::Common.StringUtil.A(text))
                {
                    global::Common.Log.e("No deck location.");
                    return false;
                }

                if (!global::Tutorials.FileStorage.H(text, true))
                {
                    return false;
                }

                if ((checkSettings | checkWritable) && !this.ValidateSettings(checkSettings, checkWritable))
                {
                    return false;
                }

                return true;
            }

            private bool ValidateSettings(bool checkSettings, bool checkWritable)
            {
                string text = this.GetSettingsPath(null, true);
                if (text == null)
                {
                    return false;
                }

                global::Tutorials.FileStorage storage = new global::Tutorials.FileStorage();
                if (!storage.C(text, true))
                {
                    return false;
                }

                storage.F();
                if (checkWritable)
                {
                    text += ".tmp";
                    if (!global::Tutorials.FileStorage.A(text, new byte[]
                    {
                        1,
                        2,
                        3,
                        4
                    }))
                    {
                        return false;
                    }

                    global::Tutorials.FileStorage.F(text, true);
                }

                return true;
            }

            public bool IsBuiltIn()
            {
                return this.isBuiltIn;
            }

            public bool IsUserDeck()
            {
                return !this.isBuiltIn;
            }

            public bool IsLocked()
            {
                return this.isLocked;
            }

            public string GetDeckFolder()
            {
                if (this.isBuiltIn)
                {
                    global::Common.Log.e("Not a user deck.");
                    return null;
                }

                return this.location + "/" + this.DeckName;
            }

            public string GetSettingsPath(string text, bool flag)
            {
                string text2;
                if (this.isBuiltIn)
                {
                    text2 = text + "/" + this.DeckName + ".dat";
                }
                else
                {
                    text2 = this.GetDeckFolder() + "/Settings.dat";
                }

                if (!flag)
                {
                    return text2;
                }

                if (!global::Tutorials.FileStorage.g(text2, false))
                {
                    global::Common.Log.E("Settings file does not exist for deck: " + this.DeckName + " (D:" + global::Common.BoolText.B(this.isBuiltIn) + ")");
                    return null;
                }

                return text2;
            }
        }
        private class CardBorderList
        {
            public Cards.CardBorder[] Borders;
        }
        private class DeckHeaderList
        {
            public short Revision;
            public Cards.DeckHeader[] Entries;
            public DeckHeaderList()
            {
                this.Entries = new Cards.DeckHeader[Cards.kr];
                for (int i = 0; i < Cards.kr; i++)
                {
                    this.Entries[i] = new Cards.DeckHeader();
                }
            }
        }
        private class DeckHeader
        {
            public short Id;
            public string Title;
            public void CopyFrom(Cards.DeckHeader other)
            {
                this.Id = other.Id;
                this.Title = other.Title;
            }
        }
        [Serializable]
        private sealed class DeckNameComparer
        {
            public static Comparison<Cards.DeckInfo> NameComparison;
            public static readonly Cards.DeckNameComparer Instance = new Cards.DeckNameComparer();
            internal int CompareByName(Cards.DeckInfo text, Cards.DeckInfo text2)
            {
                return text.DeckName.CompareTo(text2.DeckName);
            }
        }
        public delegate void CardNotifier(Card p0);
        public partial class CardBatch
        {
            private int count;
            public bool IsLoaded;
            public Cards.CardSlot Location;
            public Cards.CardAnimation[] CardArray;
            public CardGroup Group;
            public bool IsShuffled;
            public bool IsDirty;
            public float Spacing;
            public float MaxSpacing;
            public int StartIndex;
            public float Angle;
            public int EndIndex;
            public bool IsLocked;
            public sbyte Facing;
            public bool IsVisible;
            public bool IsSelected;
            public bool IsHighlighted;
            public float Opacity;
            public Cards.SlotCallback OnChanged;
            public Cards.IndexAction OnStart;
            public Cards.IndexAction OnEnd;
            public Cards.CardUpdateAction OnCardUpdate;
            public int Capacity;
            public bool IsFlipping;
            public float FlipAngle;
            public float Width;
            public float Height;
            public float Depth;
            public int Count()
            {
                return this.count;
            }

            public CardBatch(int num)
            {
                this.CardArray = new Cards.CardAnimation[num];
                for (int i = 0; i < num; i++)
                {
                    this.CardArray[i] = new Cards.CardAnimation();
                }

                this.count = num;
            }
        }
        public delegate bool DeckLoadHandler(string p0, Cards.DeckSource p1, out bool p2);
        public enum DeckSource
        {
            Standard, 
            Alternate, 
            Custom
        }
        public delegate bool DeckFilter(string p0, Cards.DeckSource p1);
        public delegate void GroupAction(CardGroup p0);
        public delegate void CardAction(Card p0);
        public delegate void CountNotifier(int p0);
        public delegate void CardMoveAction(int p0, Cards.CardSlot p1, Cards.CardAnimation p2, bool p3);
        public delegate void IndexFlagsAction(int p0, bool p1, bool p2);
        public delegate int CardComparer([In] [global::Tutorials.ParamTag] ref Cards.CardAnimation p0, int p1);
        public delegate void CardUpdateAction(int p0, ref Cards.CardAnimation p1);
        public delegate void CardBatchAction(int p0, Cards.CardBatch p1);
    }
}
