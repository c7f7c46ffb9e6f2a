/*
 * Turns an album response list into a dictionary from card id to album entry, and hands it to the
 * Evolution Card 2D Sprite.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Card.Evolution.Widget;
using UnityEngine;

namespace Sugoroku.Card.Evolution
{
	public class AlbumGetStrategy : IAlbumGetStrategy
	{
		public struct AlbumInfo
		{
			public int      cardId;
			public DateTime getDate;
		};
		
		public Dictionary<int, AlbumInfo>	albumDictionary;
		
		//------------------------------------
		public AlbumGetStrategy ()
		{
		}
		
		//------------------------------------
		#region IAlbumGetStrategy implementation
		public void Execute (IList param)
		{
			// Built fresh on every call. Each entry must hold string card_id and date values. A
			// repeated card_id makes Add throw, and int.Parse and DateTime.Parse throw on text
			// they cannot read.
			albumDictionary = new Dictionary<int, AlbumInfo>();
			foreach( IDictionary info in param ) {
				AlbumInfo	entity = new AlbumInfo();
				entity.cardId = int.Parse( (string)info["card_id"] );
				entity.getDate = DateTime.Parse( (string)info["date"] );
				
				albumDictionary.Add( entity.cardId, entity );
			}
			
			EvolutionCard2DSprite	evolutionCard2D = GameObject.Find ( "Evolution Card 2D Sprite").GetComponent<EvolutionCard2DSprite>();
			evolutionCard2D.SetEvolutionCard(albumDictionary);
		}
		#endregion
	}
}
