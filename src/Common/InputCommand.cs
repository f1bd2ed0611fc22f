namespace Common {
	/// <summary>
	/// What a key or button asks for. Letter keys carry their upper-case character code and digit
	/// keys their digit's code ('0'..'9'), so menus can match a label's first letter against
	/// (char)(int)command; every other command lies above the character range. OZ…od are the
	/// digit keys under their other names.
	/// </summary>
	public enum InputCommand {
		None = 0,

		Digit0 = '0',
		Digit1 = '1',
		Digit2 = '2',
		Digit3 = '3',
		Digit4 = '4',
		Digit5 = '5',
		Digit6 = '6',
		Digit7 = '7',
		Digit8 = '8',
		Digit9 = '9',

		KeyA = 'A',
		KeyC = 'C',

		Up = 256,
		Down,
		PageUp,
		PageDown,
		Confirm,
		Accept,
		Cancel,
		Activate,
		Tab,
		Back,
		Help,
		NewGame,
		Undo,
		Redo,
		DeckOptions,
		LayoutOptions,
		GameOptions,
		Pause,
		GameInfo,
		Scores,
		SwapMouseButtons,
		AutoPlay,
		Hint,
		oH,
		oK,
		pK,
		PQ,
		/// <summary>Backspace: deletes the character before the caret.</summary>
		Delete,
		/// <summary>F12: opens the log window.</summary>
		LogWindow,

		OZ = Digit0,
		Oz = Digit1,
		oA = Digit2,
		oa = Digit3,
		oB = Digit4,
		ob = Digit5,
		oC = Digit6,
		oc = Digit7,
		oD = Digit8,
		od = Digit9
	}
}
