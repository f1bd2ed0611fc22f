namespace App.Pictures {
	/// <summary>
	/// Bytes kept with a card record (Cards.CardRecord.Buffer). Nothing reads them.
	/// </summary>
	public class DataBuffer {
	}
}
