/*
 * Mutable struct holding CardId, Rare, Attribute and GetDate; assignment copies all four fields.
 */
namespace Sugoroku.Card.Book.Widget
{
	public struct AlbumSortInfo
	{
		public int CardId;
		public int Rare;
		public int Attribute;
		public System.DateTime GetDate;

	}
}
