namespace App.Pictures
{
	using Common;

	/// <summary>
	/// A message passed to every page of the current state; Yc is the draw pass (pages draw
	/// their own extras then).
	/// </summary>
	public enum Message
	{
		None = 0,
		Yc = 1
	}

	/// <summary>
	/// A page: it builds its windows when registered with a context, is told when its state is
	/// opened, runs each frame while current, and hears its items' changes.
	/// Each slot is one chain of virtual methods under the names the pages use. The window input
	/// calls the first name of a chain; the default body of each name calls the next one, so a
	/// page overrides whichever name it uses (one per slot) and is reached. A new subclass
	/// overrides the last name of a chain.
	/// </summary>
	public class EventListener
	{
		public Desktop OwnerDesktop;
		protected Context OwnerContext;

		public EventListener(WindowInput input, Context context)
		{
			if (context != null)
			{
				this.Bind(context);
			}
			else if (input != null)
			{
				this.OwnerDesktop = input.GetDefaultDesktop();
			}
		}

		public EventListener(Context context) : this(null, context)
		{
		}

		/// <summary>
		/// Attaches the page to a context and its desktop.
		/// </summary>
		public void Bind(Context context)
		{
			if (context == null)
			{
				Log.Error("No context");
				return;
			}
			this.OwnerContext = context;
			this.OwnerDesktop = context.GetOwnerDesktop();
		}
		public void Attach(Context context) => this.Bind(context);
		public void A(Context context) => this.Bind(context);

		public Desktop Owner
		{
			get { return this.OwnerDesktop; }
			set { this.OwnerDesktop = value; }
		}
		public Desktop Yd
		{
			get { return this.OwnerDesktop; }
			set { this.OwnerDesktop = value; }
		}

		// Slot "state opened", void(object data): A(object) -> OnNotify -> OnAttached -> OnSetState
		// -> HandleData -> OnShow -> Enter -> RefreshHelp -> OnEnter.
		public virtual void A(object data) { this.OnNotify(data); }
		public virtual void OnNotify(object data) { this.OnAttached(data); }
		public virtual void OnAttached(object data) { this.OnSetState(data); }
		public virtual void OnSetState(object data) { this.HandleData(data); }
		public virtual void HandleData(object data) { this.OnShow(data); }
		public virtual void OnShow(object data) { this.Enter(data); }
		public virtual void Enter(object data) { this.RefreshHelp(data); }
		public virtual void RefreshHelp(object data) { this.OnEnter(data); }
		public virtual void OnEnter(object data) { }

		// Slot "each frame while current", void(): a() -> Unload -> OnUpdate -> OnReset -> OnClose
		// -> ResetState -> OnTick -> Update -> OnLeave -> OnExit.
		public virtual void a() { this.Unload(); }
		public virtual void Unload() { this.OnUpdate(); }
		public virtual void OnUpdate() { this.OnReset(); }
		public virtual void OnReset() { this.OnClose(); }
		public virtual void OnClose() { this.ResetState(); }
		public virtual void ResetState() { this.OnTick(); }
		public virtual void OnTick() { this.Update(); }
		public virtual void Update() { this.OnLeave(); }
		public virtual void OnLeave() { this.OnExit(); }
		public virtual void OnExit() { }

		// Slot "message", void(Message): A(Message) -> OnPageEvent -> OnMessage -> HandleMessage
		// -> HandleEvent -> OnInput -> OnViewChanged -> OnGameStateChanged -> OnNavigate.
		public virtual void A(Message message) { this.OnPageEvent(message); }
		public virtual void OnPageEvent(Message message) { this.OnMessage(message); }
		public virtual void OnMessage(Message message) { this.HandleMessage(message); }
		public virtual void HandleMessage(Message message) { this.HandleEvent(message); }
		public virtual void HandleEvent(Message message) { this.OnInput(message); }
		public virtual void OnInput(Message message) { this.OnViewChanged(message); }
		public virtual void OnViewChanged(Message message) { this.OnGameStateChanged(message); }
		public virtual void OnGameStateChanged(Message message) { this.OnNavigate(message); }
		public virtual void OnNavigate(Message message) { }

		// Slot "item changed", bool(MenuItem, ChangeRecord), true when handled: HandleButton
		// -> A(MenuItem, ChangeRecord) -> OnWidgetEvent -> OnItemChanged -> OnControlEvent
		// -> HandleWidgetEvent -> OnControlChanged -> HandleButtonPress -> HandleControlClick
		// -> OnButtonClicked.
		public virtual bool HandleButton(MenuItem item, MenuItem.ChangeRecord change) { return this.A(item, change); }
		public virtual bool A(MenuItem item, MenuItem.ChangeRecord change) { return this.OnWidgetEvent(item, change); }
		public virtual bool OnWidgetEvent(MenuItem item, MenuItem.ChangeRecord change) { return this.OnItemChanged(item, change); }
		public virtual bool OnItemChanged(MenuItem item, MenuItem.ChangeRecord change) { return this.OnControlEvent(item, change); }
		public virtual bool OnControlEvent(MenuItem item, MenuItem.ChangeRecord change) { return this.HandleWidgetEvent(item, change); }
		public virtual bool HandleWidgetEvent(MenuItem item, MenuItem.ChangeRecord change) { return this.OnControlChanged(item, change); }
		public virtual bool OnControlChanged(MenuItem item, MenuItem.ChangeRecord change) { return this.HandleButtonPress(item, change); }
		public virtual bool HandleButtonPress(MenuItem item, MenuItem.ChangeRecord change) { return this.HandleControlClick(item, change); }
		public virtual bool HandleControlClick(MenuItem item, MenuItem.ChangeRecord change) { return this.OnButtonClicked(item, change); }
		public virtual bool OnButtonClicked(MenuItem item, MenuItem.ChangeRecord change) { return false; }

		// Slot "build windows", bool(WindowInput), true when built (a page without windows
		// succeeds): A(WindowInput) -> Initialize -> Start -> TryOpen -> Open -> TryBuildDecks.
		public virtual bool A(WindowInput input) { return this.Initialize(input); }
		public virtual bool Initialize(WindowInput input) { return this.Start(input); }
		public virtual bool Start(WindowInput input) { return this.TryOpen(input); }
		public virtual bool TryOpen(WindowInput input) { return this.Open(input); }
		public virtual bool Open(WindowInput input) { return this.TryBuildDecks(input); }
		public virtual bool TryBuildDecks(WindowInput input) { return true; }

		// Slot "drop the control references", void(): A() -> ClearControls -> ResetControls
		// -> ClearWidgets -> ClearControlReferences.
		public virtual void A() { this.ClearControls(); }
		public virtual void ClearControls() { this.ResetControls(); }
		public virtual void ResetControls() { this.ClearWidgets(); }
		public virtual void ClearWidgets() { this.ClearControlReferences(); }
		public virtual void ClearControlReferences() { }
	}
}
