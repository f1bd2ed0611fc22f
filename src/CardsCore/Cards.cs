using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace CardsCore
{
	/// <summary>
	/// The card engine: card batches (moves, deals, the win animation) run over time by an update
	/// call, the empty-space pictures, and the drawing of piles and moving cards.
	/// <para/>
	/// A move batch is opened, filled with queued card moves and started. Starting it changes the
	/// piles at once (in queue order), so the game state is final as soon as a batch starts; the
	/// moved cards are hidden in their new slots and drawn flying from the old place until they
	/// land. When the last card lands the batch's callbacks run.
	/// </summary>
	public partial class Cards
	{
		// Constants used by the nested types of the other half.

		/// <summary>Half: centre of the unit square, dark-red channel.</summary>
		public static float LV = 0.5f;
		/// <summary>Number of deck header slots.</summary>
		public static int kr = 16;

		// Card outline: horizontal insets of the 18 border steps and vertical insets of the 19
		// border sides, as fractions of the card size (a rounded corner).
		public static float kw = 0f;
		public static float kX = 0.002f;
		public static float kx = 0.006f;
		public static float kY = 0.012f;
		public static float ky = 0.02f;
		public static float kZ = 0.03f;
		public static float kz = 0.042f;
		public static float LA = 0.056f;
		public static float La = 0.07f;
		public static float LB = 0.93f;
		public static float Lb = 0.944f;
		public static float LC = 0.958f;
		public static float Lc = 0.97f;
		public static float LD = 0.98f;
		public static float LE = 0.988f;
		public static float Le = 0.994f;
		public static float Lf = 0.998f;
		public static float LG = 1f;
		public static float LH = 0f;
		public static float Lh = 0.0015f;
		public static float LI = 0.004f;
		public static float Li = 0.008f;
		public static float LJ = 0.014f;
		public static float Lj = 0.021f;
		public static float LK = 0.03f;
		public static float Lk = 0.04f;
		public static float LL = 0.05f;
		public static float Ll = 0.5f;
		public static float LM = 0.95f;
		public static float Lm = 0.96f;
		public static float LN = 0.97f;
		public static float Ln = 0.979f;
		public static float LO = 0.986f;
		public static float LP = 0.992f;
		public static float Lp = 0.996f;
		public static float Lq = 0.9985f;
		public static float LR = 1f;

		/// <summary>Number of cards of one suit.</summary>
		public const int RanksPerSuit = 13;
		/// <summary>Seconds one card takes at speed 1.</summary>
		private const float BaseMoveTime = 0.1f;
		/// <summary>Speed used when a move gives none.</summary>
		private const float DefaultSpeed = 0.35f;
		/// <summary>Part of one card's flight after which the next unit of cards sets off.</summary>
		private const float UnitStagger = 0.3f;

		public CardBatch[] Decks;
		public CardBatch[] kk => Decks;

		/// <summary>Card size on the table, in world units.</summary>
		public float CardWidth = 7f;
		public float CardHeight = 10f;
		/// <summary>Thickness step between stacked cards.</summary>
		public float CardDepth = 0.02f;
		/// <summary>Step between face-up cards of a fanned pile (B(float)).</summary>
		public float FanSpacing = 2.5f;
		/// <summary>When FanLimited, fanned piles are squeezed so no card centre goes below -FanLimit.</summary>
		public bool FanLimited;
		public float FanLimit;

		/// <summary>Camera of the card table; the owner of the camera replaces these.</summary>
		public Matrix View = Matrix.CreateLookAt(new Vector3(0f, 0f, 80f), Vector3.Zero, Vector3.Up);
		public Matrix Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 4f / 3f, 1f, 1000f);

		/// <summary>Card pictures: faces by suit * 13 + rank - 1, and the back.</summary>
		public App.Pictures.ManagedTexture[] FaceTextures = new App.Pictures.ManagedTexture[52];
		public App.Pictures.ManagedTexture BackTexture;

		private Common.GameContext context;
		private GroupAction onGroupPlaced;
		private CardAction onCardDropped;
		private CardMoveAction onCardMoved;
		private CardComparer startSound;
		private CardComparer endSound;
		private Engine.FloatHolder animDelay;
		private readonly List<IndexAction> idleActions = new List<IndexAction>();
		private readonly List<App.Pictures.ManagedTexture> spaceTextures = new List<App.Pictures.ManagedTexture>();
		private bool unlocked = true;
		private bool rendering;
		private bool pausedTime;
		private Card lastDropped;
		private BasicEffect effect;
		private VertexPositionColorTexture[] quad = new VertexPositionColorTexture[4];
		private static readonly short[] QuadIndices = new short[] { 0, 1, 2, 2, 1, 3 };
		private List<DeckInfo> decks = new List<DeckInfo>();
		/// <summary>The loaded deck pictures use four suit colours (N()).</summary>
		public bool FourColours;

		public partial class CardBatch
		{
			/// <summary>1 while a deal made by the computer runs.</summary>
			public int CpuDeal;
			/// <summary>Moves are being queued; the batch has not started.</summary>
			public bool IsOpen;
			/// <summary>Cards are moving (or the win animation runs).</summary>
			public bool IsRunning;
			/// <summary>The batch is the win animation.</summary>
			public bool IsAnimation;
			/// <summary>The win animation runs until stopped.</summary>
			public bool UntilStopped;
			public float Speed;
			public int Unit;
			public float Time;
			public IndexAction OnFrame;
			public CardUpdateAction OnPlace;
			public int FrameCount;

			public int A() => Count();
			public Cards.CardAnimation[] auI => CardArray;
			public Cards.SlotCallback aup { get => OnChanged; set => OnChanged = value; }
			public Cards.IndexAction auQ { get => OnEnd; set => OnEnd = value; }
			public int aur { get => CpuDeal; set => CpuDeal = value; }

			/// <summary>Makes room for num animations and sets the count to num.</summary>
			public void Resize(int num)
			{
				if (num < 0)
				{
					num = 0;
				}
				if (CardArray.Length < num)
				{
					Cards.CardAnimation[] grown = new Cards.CardAnimation[num];
					for (int i = 0; i < num; i++)
					{
						grown[i] = (i < CardArray.Length) ? CardArray[i] : new Cards.CardAnimation();
					}
					CardArray = grown;
				}
				for (int i = 0; i < num; i++)
				{
					CardArray[i] = new Cards.CardAnimation();
				}
				count = num;
			}

			public void SetCount(int num)
			{
				if (num > CardArray.Length)
				{
					num = CardArray.Length;
				}
				count = num;
			}
		}

		public Cards(Common.GameContext context)
		{
			this.context = context;
			Decks = new CardBatch[] { new CardBatch(0) };
		}

		// ---- Settings and callbacks ----

		/// <summary>Step between face-up cards of fanned piles.</summary>
		public void B(float spacing)
		{
			FanSpacing = spacing;
		}

		/// <summary>Limits (or not) how far fanned piles may reach down.</summary>
		public void A(bool limit, float lowest)
		{
			FanLimited = limit;
			FanLimit = lowest;
		}

		/// <summary>Run for every group attached to the cards (the empty-space picture).</summary>
		public void A(GroupAction placed)
		{
			onGroupPlaced = placed;
		}

		/// <summary>Run while drawing the card that landed last.</summary>
		public void A(CardAction dropped)
		{
			onCardDropped = dropped;
		}

		/// <summary>Told about every card that starts or ends a move.</summary>
		public void A(CardMoveAction moved)
		{
			onCardMoved = moved;
		}

		/// <summary>Sound providers for the start and the end of each card's move.</summary>
		public void A(CardComparer start, CardComparer end)
		{
			startSound = start;
			endSound = end;
		}

		/// <summary>The holder scales animation time: 12 is real time, more is faster.</summary>
		public void SetAnimDelay(Engine.FloatHolder delay)
		{
			animDelay = delay;
		}

		public void A(Engine.FloatHolder delay) => SetAnimDelay(delay);

		/// <summary>Enables (or locks) the card moves; locked batches do not advance.</summary>
		public void C(bool enable)
		{
			unlocked = enable;
		}

		/// <summary>Runs the action now when no batch is running, else when the cards are idle.</summary>
		public void A(IndexAction action)
		{
			if (action == null)
			{
				return;
			}
			if (!H())
			{
				action(0);
				return;
			}
			idleActions.Add(action);
		}

		/// <summary>An idle action is waiting.</summary>
		public bool i()
		{
			return idleActions.Count > 0;
		}

		internal void PlaceGroup(CardGroup group)
		{
			if (onGroupPlaced != null)
			{
				onGroupPlaced(group);
			}
		}

		// ---- Move batches ----

		/// <summary>Cards are moving (a move batch is open or running).</summary>
		public bool H()
		{
			foreach (CardBatch batch in Decks)
			{
				if (batch.IsOpen || (batch.IsRunning && !batch.IsAnimation))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Opens the move batch for numCards moves; cards of one unit set off together. A running
		/// batch is finished first. False when there is nothing to move.
		/// </summary>
		public bool A(int numCards, int unit, float speed, object callback = null)
		{
			if (numCards <= 0)
			{
				return false;
			}
			CardBatch batch = Decks[0];
			if (batch.IsOpen)
			{
				Common.Log.e("Batch already open.");
				return false;
			}
			if (batch.IsRunning)
			{
				Finish(batch);
			}
			SlotCallback changed = batch.OnChanged;
			IndexAction end = batch.OnEnd;
			batch.Resize(numCards);
			batch.SetCount(0);
			batch.OnChanged = changed;
			batch.OnEnd = end;
			batch.IsOpen = true;
			batch.IsAnimation = false;
			batch.CpuDeal = 0;
			batch.Speed = (speed > 0f) ? speed : DefaultSpeed;
			batch.Unit = (unit > 0) ? unit : 1;
			batch.Time = 0f;
			return true;
		}

		/// <summary>
		/// Queues one card: the card at fromIdx of from goes to toIdx of to, face up or down.
		/// </summary>
		public void A(CardGroup from, int fromIdx, CardGroup to, int toIdx, bool faceUp, bool keepFace)
		{
			CardBatch batch = Decks[0];
			if (!batch.IsOpen)
			{
				Common.Log.e("No open batch.");
				return;
			}
			if (from == null || to == null || fromIdx < 0 || fromIdx >= from.R() || toIdx < 0)
			{
				Common.Log.e("Bad move " + fromIdx.ToString() + " > " + toIdx.ToString() + ".");
				return;
			}
			int n = batch.Count();
			if (n >= batch.CardArray.Length)
			{
				Common.Log.e("Batch is full.");
				return;
			}
			CardAnimation anim = batch.CardArray[n];
			anim.FromGroup = from;
			anim.TargetGroup = to;
			anim.SortOrder = (short)fromIdx;
			anim.Depth = (short)toIdx;
			anim.SourceCard = new Card();
			anim.SourceCard.CopyFrom(from.GetSlot(fromIdx));
			if (!keepFace)
			{
				anim.SourceCard.iX = faceUp;
			}
			anim.IsFaceUp = anim.SourceCard.iX;
			anim.Alpha = 1f;
			anim.Speed = batch.Speed;
			anim.State = 0;
			batch.SetCount(n + 1);
		}

		/// <summary>
		/// Closes and starts the open batch: the piles change now and the cards fly. False when
		/// no batch is open or it holds no move.
		/// </summary>
		public bool b(bool start)
		{
			CardBatch batch = Decks[0];
			if (!batch.IsOpen)
			{
				Common.Log.e("No open batch.");
				return false;
			}
			batch.IsOpen = false;
			if (batch.Count() == 0)
			{
				return false;
			}
			float duration = BaseMoveTime / batch.Speed;
			for (int i = 0; i < batch.Count(); i++)
			{
				CardAnimation anim = batch.CardArray[i];
				anim.StartPosition = anim.FromGroup.GetSlotPosition(anim.SortOrder);
				anim.Duration = duration;
				anim.ElapsedTime = -(i / batch.Unit) * duration * UnitStagger;
				anim.Progress = 0f;
				ApplyMove(anim);
			}
			for (int i = 0; i < batch.Count(); i++)
			{
				batch.CardArray[i].FromGroup.Arrange();
				batch.CardArray[i].TargetGroup.Arrange();
			}
			batch.IsRunning = true;
			if (!start)
			{
				Finish(batch);
			}
			return true;
		}

		/// <summary>The move's card goes into its target slot now; the source loses its cards from fromIdx up.</summary>
		private void ApplyMove(CardAnimation anim)
		{
			CardGroup from = anim.FromGroup;
			CardGroup to = anim.TargetGroup;
			if (to.R() <= anim.Depth)
			{
				to.C((short)(anim.Depth + 1));
			}
			if (from != to && from.f() > anim.SortOrder)
			{
				from.c(anim.SortOrder);
			}
			Card target = to.GetSlot(anim.Depth);
			target.CopyFrom(anim.SourceCard);
			target.IsMoving = true;
			anim.CurrentCard = target;
			if (to.f() <= anim.Depth)
			{
				to.c((short)(anim.Depth + 1));
			}
		}

		/// <summary>
		/// Moves the top n cards of from onto to in one batch, unit cards setting off together.
		/// Direction 0 keeps their order, 1 turns the packet over. A null faceUp keeps each face.
		/// </summary>
		public void A(int n, int unit, int direction, CardGroup from, CardGroup to, bool? faceUp, float speed, object callback, bool wait)
		{
			if (from == null || to == null || n <= 0 || n > from.f())
			{
				Common.Log.e("Bad move of " + n.ToString() + " cards.");
				return;
			}
			A(n, from, to, from.f() - n, direction != 0, faceUp, speed, unit);
		}

		/// <summary>Moves n cards starting at startIdx of from onto to (a run).</summary>
		public void A(int n, int unit, bool keepOrder, int direction, CardGroup from, CardGroup to, int startIdx, bool? faceUp, float speed, object callback, bool wait)
		{
			if (from == null || to == null || n <= 0 || startIdx < 0 || startIdx + n > from.f())
			{
				Common.Log.e("Bad run of " + n.ToString() + " cards.");
				return;
			}
			A(n, from, to, startIdx, !keepOrder, faceUp, speed, unit);
		}

		private void A(int n, CardGroup from, CardGroup to, int startIdx, bool reverse, bool? faceUp, float speed, int unit)
		{
			if (!A(n, unit, speed, null))
			{
				return;
			}
			int toCount = to.f();
			if (from == to)
			{
				toCount = startIdx;
			}
			for (int i = 0; i < n; i++)
			{
				int fromIdx = reverse ? (startIdx + n - 1 - i) : (startIdx + i);
				A(from, fromIdx, to, toCount + i, faceUp ?? false, !faceUp.HasValue);
			}
			b(true);
		}

		/// <summary>
		/// Lays a pile out again on itself: each card flies to its own slot, or, without keepOrder,
		/// the pile is turned over in place.
		/// </summary>
		public void A(CardGroup from, CardGroup to, bool keepOrder, float speed, object callback, bool wait)
		{
			if (from == null || to == null || from.f() <= 0)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			int n = from.f();
			if (from != to)
			{
				A(n, from, to, 0, !keepOrder, null, speed, 1);
				return;
			}
			if (!A(n, 1, speed, null))
			{
				return;
			}
			for (int i = 0; i < n; i++)
			{
				int fromIdx = keepOrder ? i : (n - 1 - i);
				A(from, fromIdx, to, i, false, true);
			}
			b(true);
		}

		/// <summary>Lays a group out with another alignment and id, moving its cards there.</summary>
		public void A(CardGroup group, short align, short id, float speed, object callback, bool wait)
		{
			if (group == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			group.Info.Align = (CardGroup.AlignType)align;
			group.Info.UserData1 = id;
			if (group.f() > 0)
			{
				A(group, group, true, speed, callback, wait);
			}
			else
			{
				group.Arrange();
			}
		}

		/// <summary>Ends every running batch at once, callbacks included.</summary>
		public void f()
		{
			foreach (CardBatch batch in Decks)
			{
				if (batch.IsOpen)
				{
					batch.IsOpen = false;
					batch.SetCount(0);
				}
				if (batch.IsRunning && !batch.IsAnimation)
				{
					Finish(batch);
				}
			}
			RunIdleActions();
		}

		/// <summary>Advances the cards by the frame time.</summary>
		public void G()
		{
			float seconds = 1f / 60f;
			if (context != null)
			{
				seconds = context.FrameTime;
			}
			Update(seconds);
		}

		/// <summary>Advances every running batch by the given seconds of game time.</summary>
		public void Update(float seconds)
		{
			if (pausedTime)
			{
				return;
			}
			if (animDelay != null)
			{
				seconds *= animDelay.Get() / 12f;
			}
			foreach (CardBatch batch in Decks)
			{
				if (!batch.IsRunning)
				{
					continue;
				}
				if (batch.IsAnimation)
				{
					UpdateAnimation(batch, seconds);
					continue;
				}
				if (!unlocked)
				{
					continue;
				}
				batch.Time += seconds;
				bool done = true;
				for (int i = 0; i < batch.Count(); i++)
				{
					CardAnimation anim = batch.CardArray[i];
					if (anim.State >= 2)
					{
						continue;
					}
					anim.ElapsedTime += seconds;
					if (anim.ElapsedTime < 0f)
					{
						done = false;
						continue;
					}
					if (anim.State == 0)
					{
						anim.State = 1;
						Report(anim, false);
					}
					anim.Progress = (anim.Duration > 0f) ? anim.ElapsedTime / anim.Duration : 1f;
					if (anim.Progress >= 1f)
					{
						Land(anim);
					}
					else
					{
						done = false;
					}
				}
				if (done)
				{
					Complete(batch);
				}
			}
			if (!H())
			{
				RunIdleActions();
			}
		}

		private void Land(CardAnimation anim)
		{
			anim.Progress = 1f;
			anim.State = 2;
			if (anim.CurrentCard != null)
			{
				anim.CurrentCard.IsMoving = false;
				lastDropped = anim.CurrentCard;
			}
			Report(anim, true);
		}

		private void Report(CardAnimation anim, bool finished)
		{
			if (onCardMoved == null)
			{
				return;
			}
			CardComparer sound = finished ? endSound : startSound;
			if (sound == null)
			{
				return;
			}
			int id = sound(ref anim, anim.Depth);
			onCardMoved(id, CardSlot.Slot0, anim, finished);
		}

		/// <summary>Lands every card of the batch now and runs its callbacks.</summary>
		private void Finish(CardBatch batch)
		{
			for (int i = 0; i < batch.Count(); i++)
			{
				if (batch.CardArray[i].State < 2)
				{
					Land(batch.CardArray[i]);
				}
			}
			Complete(batch);
		}

		private void Complete(CardBatch batch)
		{
			batch.IsRunning = false;
			batch.CpuDeal = 0;
			if (batch.OnEnd != null)
			{
				batch.OnEnd(0);
			}
			if (batch.OnChanged != null)
			{
				batch.OnChanged(0);
			}
		}

		private void RunIdleActions()
		{
			while (idleActions.Count > 0 && !H())
			{
				IndexAction action = idleActions[0];
				idleActions.RemoveAt(0);
				action(0);
			}
		}

		/// <summary>Stops the game clock of the cards (aI) and lets it run again (ai).</summary>
		public void aI()
		{
			pausedTime = true;
		}

		public void ai()
		{
			pausedTime = false;
		}

		// ---- Win animation ----

		/// <summary>
		/// Fills batch 0 with count picture-only cards, places each with place, then every update
		/// calls onFrame once and perCard for each card. Without untilStopped the animation ends
		/// when every card's Progress reaches 1; onDone runs when it ends.
		/// </summary>
		public void SetupAnimations(int count, float alpha, IndexAction onStart, IndexAction onFrame, CardUpdateAction place, CardUpdateAction perCard, SlotCallback onDone, bool untilStopped)
		{
			CardBatch batch = Decks[0];
			if (batch.IsRunning && !batch.IsAnimation)
			{
				Finish(batch);
			}
			batch.Resize(count);
			batch.IsOpen = false;
			batch.IsAnimation = true;
			batch.UntilStopped = untilStopped;
			batch.OnFrame = onFrame;
			batch.OnCardUpdate = perCard;
			batch.OnPlace = place;
			batch.OnChanged = onDone;
			batch.OnEnd = null;
			batch.FrameCount = 0;
			batch.Time = 0f;
			for (int i = 0; i < count; i++)
			{
				CardAnimation anim = batch.CardArray[i];
				anim.TopCard = new Card();
				anim.TopCard.IsGraphicOnly = true;
				anim.Alpha = alpha;
				anim.TargetPoint = Vector3.One;
				if (place != null)
				{
					place(i, ref anim);
					batch.CardArray[i] = anim;
				}
			}
			batch.IsRunning = true;
			if (onStart != null)
			{
				onStart(0);
			}
		}

		private void UpdateAnimation(CardBatch batch, float seconds)
		{
			batch.Time += seconds;
			if (batch.OnFrame != null)
			{
				batch.OnFrame(batch.FrameCount);
			}
			batch.FrameCount++;
			bool done = true;
			for (int i = 0; i < batch.Count(); i++)
			{
				CardAnimation anim = batch.CardArray[i];
				if (batch.OnCardUpdate != null)
				{
					batch.OnCardUpdate(i, ref anim);
					batch.CardArray[i] = anim;
				}
				if (anim.Progress < 1f)
				{
					done = false;
				}
			}
			if (done && !batch.UntilStopped)
			{
				Stop(true);
			}
		}

		/// <summary>The win animation is running.</summary>
		public bool IsRunning()
		{
			foreach (CardBatch batch in Decks)
			{
				if (batch.IsRunning && batch.IsAnimation)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Stops the win animation; with callDone its end callback runs.</summary>
		public void Stop(bool callDone)
		{
			foreach (CardBatch batch in Decks)
			{
				if (!batch.IsRunning || !batch.IsAnimation)
				{
					continue;
				}
				batch.IsRunning = false;
				batch.IsAnimation = false;
				SlotCallback done = batch.OnChanged;
				batch.OnChanged = null;
				batch.OnFrame = null;
				batch.OnCardUpdate = null;
				batch.OnPlace = null;
				batch.SetCount(0);
				if (callDone && done != null)
				{
					done(0);
				}
			}
		}

		/// <summary>Exchanges what two cards are (and their face when withFace).</summary>
		public static void SwapCards(Card first, Card second, bool withFace)
		{
			if (first == null || second == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			Cards.Suit suit = first.iv;
			Cards.Rank rank = first.iW;
			first.iv = second.iv;
			first.iW = second.iW;
			second.iv = suit;
			second.iW = rank;
			if (withFace)
			{
				bool face = first.iX;
				first.iX = second.iX;
				second.iX = face;
			}
		}

		// ---- Empty-space pictures and decks ----

		/// <summary>Registers a picture drawn at card size (spaces, the move highlight).</summary>
		public void A(App.Pictures.ManagedTexture texture, bool flipped, bool isSpace)
		{
			if (texture == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return;
			}
			if (!spaceTextures.Contains(texture))
			{
				spaceTextures.Add(texture);
			}
		}

		/// <summary>Loads the blank card space into the texture.</summary>
		public bool A(int deck, App.Pictures.ManagedTexture texture)
		{
			return A(deck, texture, CardSpaceType.Blank, false);
		}

		/// <summary>Loads the card space of the given kind (blank or a rank letter) into the texture.</summary>
		public bool A(int deck, App.Pictures.ManagedTexture texture, CardSpaceType space, bool quiet)
		{
			if (texture == null)
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return false;
			}
			string path = GetSpacePath(space);
			if (path == null)
			{
				if (!quiet)
				{
					Common.Log.e("No card space for " + space.ToString());
				}
				return false;
			}
			return A(deck, quiet, texture, path);
		}

		public bool A(int deck, App.Pictures.ManagedTexture texture, Rank rank, bool quiet)
		{
			return A(deck, texture, (CardSpaceType)(int)rank, quiet);
		}

		/// <summary>Loads a picture file into a space texture.</summary>
		public bool A(int deck, bool quiet, App.Pictures.ManagedTexture texture, string path)
		{
			if (texture == null || Common.StringUtil.A(path))
			{
				Common.Log.B((Common.Log.LogCategory)null);
				return false;
			}
			texture.Release();
			if (!texture.LoadTexture(path, true, App.Pictures.ManagedTexture.AlphaType.FileAlpha))
			{
				if (!quiet)
				{
					Common.Log.e("Could not load " + path);
				}
				return false;
			}
			A(texture, false, true);
			return true;
		}

		/// <summary>Loads every card space (the mobile spaces drawn by CardSpaceType).</summary>
		public bool ab()
		{
			spaceByType.Clear();
			for (CardSpaceType space = CardSpaceType.Blank; space <= CardSpaceType.Custom2; space++)
			{
				App.Pictures.ManagedTexture texture = new App.Pictures.ManagedTexture(context);
				if (A(-1, texture, space, space != CardSpaceType.Blank))
				{
					spaceByType[space] = texture;
				}
				else if (space == CardSpaceType.Blank)
				{
					return false;
				}
			}
			return true;
		}

		private readonly Dictionary<CardSpaceType, App.Pictures.ManagedTexture> spaceByType = new Dictionary<CardSpaceType, App.Pictures.ManagedTexture>();

		private static string GetSpacePath(CardSpaceType space)
		{
			string letters = "A23456789TJQK";
			if (space == CardSpaceType.Blank)
			{
				return App.Options.CardResources.agF + "/Blank.png";
			}
			if (space >= CardSpaceType.Ace && space <= CardSpaceType.King)
			{
				return App.Options.CardResources.agF + "/" + letters[(int)space - 1] + ".png";
			}
			if (space == CardSpaceType.Custom1)
			{
				return App.Options.CardResources.agG + "/X.png";
			}
			if (space == CardSpaceType.Custom2)
			{
				return App.Options.CardResources.agG + "/Special1.png";
			}
			return null;
		}

		public bool N()
		{
			return FourColours;
		}

		/// <summary>The deck of that name, or null.</summary>
		public DeckInfo b(string deckName)
		{
			foreach (DeckInfo deck in decks)
			{
				if (deck.DeckName == deckName)
				{
					return deck;
				}
			}
			return null;
		}

		/// <summary>Adds a deck to the list (built-in decks and the user's).</summary>
		public void AddDeck(DeckInfo deck)
		{
			if (deck == null || b(deck.DeckName) != null)
			{
				return;
			}
			decks.Add(deck);
			decks.Sort(DeckNameComparer.Instance.CompareByName);
		}

		// ---- Drawing ----

		/// <summary>Points the camera at the table: the area of the given size round centre fills the view.</summary>
		public void FitView(Vector2 centre, float width, float height)
		{
			float aspect = 4f / 3f;
			GraphicsDevice device = GetDevice();
			if (device != null && device.Viewport.Height > 0)
			{
				aspect = device.Viewport.AspectRatio;
			}
			if (width / height > aspect)
			{
				height = width / aspect;
			}
			else
			{
				width = height * aspect;
			}
			View = Matrix.CreateLookAt(new Vector3(centre, 100f), new Vector3(centre, 0f), Vector3.Up);
			Projection = Matrix.CreateOrthographic(width, height, 1f, 1000f);
		}

		/// <summary>The point of the table (z = 0) under a screen point given as fractions of the view (0..1, y down).</summary>
		public Vector3 ScreenToTable(float u, float v)
		{
			Matrix inverse = Matrix.Invert(View * Projection);
			Vector3 near = Vector3.Transform(new Vector3(u * 2f - 1f, 1f - v * 2f, 0f), inverse);
			Vector3 far = Vector3.Transform(new Vector3(u * 2f - 1f, 1f - v * 2f, 1f), inverse);
			Vector3 direction = far - near;
			if (Math.Abs(direction.Z) < 1e-6f)
			{
				return new Vector3(near.X, near.Y, 0f);
			}
			float t = -near.Z / direction.Z;
			return new Vector3(near.X + direction.X * t, near.Y + direction.Y * t, 0f);
		}

		/// <summary>Starts drawing cards (aj).</summary>
		public void BeginRender()
		{
			rendering = true;
			GraphicsDevice device = GetDevice();
			if (device == null)
			{
				return;
			}
			if (effect == null || effect.IsDisposed || effect.GraphicsDevice != device)
			{
				effect = new BasicEffect(device);
			}
			effect.View = View;
			effect.Projection = Projection;
			// Quads drawn until EndRender (the replay pointer, hint arrows, stars) sit on the table too.
			context.Graphics.Camera = View * Projection;
			// The playable-moves glow drawn between piles sets its own blend; it ends here.
			context.Graphics.ResetBlendMode();
			effect.VertexColorEnabled = true;
			effect.LightingEnabled = false;
			device.BlendState = BlendState.AlphaBlend;
			device.DepthStencilState = DepthStencilState.None;
			device.RasterizerState = RasterizerState.CullNone;
			device.SamplerStates[0] = SamplerState.LinearClamp;
		}

		/// <summary>Ends drawing cards (aK).</summary>
		public void EndRender()
		{
			rendering = false;
			if (GetDevice() != null)
			{
				context.Graphics.Camera = null;
			}
		}

		public void aj() => BeginRender();
		public void aK() => EndRender();

		/// <summary>Draws a pile: its empty space, then its cards from the bottom up.</summary>
		public void A(CardGroup group)
		{
			if (group == null || !rendering)
			{
				return;
			}
			Vector3 pos = group.Info.Pos;
			App.Pictures.ManagedTexture space = group.Jl;
			if (space == null && spaceByType.ContainsKey(group.Info.CardSpaceType))
			{
				space = spaceByType[group.Info.CardSpaceType];
			}
			if (space != null && space.HasTexture())
			{
				DrawQuad(space.Texture, pos, Vector3.Zero, Vector3.One, Color.White);
			}
			for (int i = 0; i < group.f(); i++)
			{
				Card card = group.GetSlot(i);
				if (card.IsMoving)
				{
					continue;
				}
				DrawCard(card, card.o(), Vector3.Zero, Vector3.One);
				if (card == lastDropped && onCardDropped != null)
				{
					onCardDropped(card);
					BeginRender();
				}
			}
		}

		/// <summary>Draws the cards in flight, or the win animation's cards.</summary>
		public void g()
		{
			if (!rendering)
			{
				return;
			}
			foreach (CardBatch batch in Decks)
			{
				if (!batch.IsRunning)
				{
					continue;
				}
				for (int i = 0; i < batch.Count(); i++)
				{
					CardAnimation anim = batch.CardArray[i];
					if (batch.IsAnimation)
					{
						if (anim.TopCard != null)
						{
							DrawCard(anim.TopCard, anim.Tilt, anim.AnchorPoint, anim.TargetPoint);
						}
						continue;
					}
					if (anim.State == 2 || anim.CurrentCard == null)
					{
						continue;
					}
					Vector3 end = anim.TargetGroup.GetSlotPosition(anim.Depth);
					float t = MathHelper.Clamp(anim.Progress, 0f, 1f);
					anim.CurrentPosition = Vector3.Lerp(anim.StartPosition, end, t);
					anim.CurrentPosition.Z += (float)Math.Sin(t * Math.PI) * CardHeight * 0.3f + 1f;
					DrawCard(anim.SourceCard, anim.CurrentPosition, Vector3.Zero, Vector3.One);
				}
			}
		}

		private void DrawCard(Card card, Vector3 pos, Vector3 rotation, Vector3 scale)
		{
			Texture2D texture = null;
			Color colour = Color.White;
			if (card.iX)
			{
				int index = card.G() * RanksPerSuit + card.f() - 1;
				if (index >= 0 && index < FaceTextures.Length && FaceTextures[index] != null)
				{
					texture = FaceTextures[index].Texture;
				}
				if (texture == null)
				{
					colour = (card.F() == SuitColour.Red) ? new Color(255, 230, 230) : new Color(235, 235, 235);
				}
			}
			else
			{
				if (BackTexture != null)
				{
					texture = BackTexture.Texture;
				}
				if (texture == null)
				{
					colour = new Color(40, 70, 150);
				}
			}
			colour *= card.Alpha;
			DrawQuad(texture, pos, rotation, scale, colour);
		}

		private void DrawQuad(Texture2D texture, Vector3 pos, Vector3 rotation, Vector3 scale, Color colour)
		{
			GraphicsDevice device = GetDevice();
			if (device == null || effect == null)
			{
				return;
			}
			float w = CardWidth * 0.5f;
			float h = CardHeight * 0.5f;
			quad[0] = new VertexPositionColorTexture(new Vector3(-w, h, 0f), colour, new Vector2(0f, 0f));
			quad[1] = new VertexPositionColorTexture(new Vector3(w, h, 0f), colour, new Vector2(1f, 0f));
			quad[2] = new VertexPositionColorTexture(new Vector3(-w, -h, 0f), colour, new Vector2(0f, 1f));
			quad[3] = new VertexPositionColorTexture(new Vector3(w, -h, 0f), colour, new Vector2(1f, 1f));
			effect.World = Matrix.CreateScale(scale) * Matrix.CreateRotationX(rotation.X) * Matrix.CreateRotationY(rotation.Y) * Matrix.CreateRotationZ(rotation.Z) * Matrix.CreateTranslation(pos);
			effect.Texture = texture;
			effect.TextureEnabled = texture != null;
			foreach (EffectPass pass in effect.CurrentTechnique.Passes)
			{
				pass.Apply();
				device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, quad, 0, 4, QuadIndices, 0, 2);
			}
		}

		private GraphicsDevice GetDevice()
		{
			if (context == null)
			{
				return null;
			}
			GraphicsDevice device = context.GraphicsDevice;
			if (device == null || device.IsDisposed)
			{
				return null;
			}
			return device;
		}
	}
}
