/*
 * Drives the rotating magic square of the card evolution effect. Start hides the sprite and sets
 * it to a high draw depth, Update spins it, and FadeIn and FadeOut tween its alpha. AbsorbMaterial
 * spawns one thumbnail sprite per required material card from CardEvolutionContext, places each
 * one on a circle and tweens it to the centre one after another. Each arrival runs
 * OnCompleteAbsorption, which destroys the cards that have arrived; when the highest-numbered card
 * goes, it calls OnStartEvolution to fade the square and the character out and start the particle
 * systems.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Card.Evolution;

namespace Sugoroku.Card.Magic.Widget
{
	public class MagicSquare2DSprite : MonoBehaviour
	{
		private int _materialCount = 0;

		void Start()
		{
			UI2DSprite _ui2DSprite = gameObject.GetComponent<UI2DSprite>();
			// The cards spawned later use 32767 plus their index, so they sort above this sprite.
			_ui2DSprite.depth = 32767;
			// Starts invisible, and FadeIn raises alpha to 1 over 0.5 seconds.
			_ui2DSprite.alpha = 0f;
		}
		
		void Update()
		{
			// Turns 5 degrees about the local z axis every frame, so the spin speed follows the
			// frame rate.
			gameObject.transform.Rotate( new Vector3( 0f, 0f, -5f ) );
		}
	
		public void FadeIn()
		{
			Debug.Log( "Fade in !" );
			TweenColor _twColor = TweenColor.Begin( gameObject, 0.5f, new Color( 1f, 1f, 1f, 1f ) );
		}
		
		public void FadeOut()
		{
			Debug.Log( "Fade out !" );
			TweenColor _twColor = TweenColor.Begin( gameObject, 1f, new Color( 1f, 1f, 1f, 0f ) );
		}
		
		public void AbsorbMaterial()
		{
			Debug.Log( "Absorb Material !" );

			CardEvolutionContext _context = GameObject.Find( "Card Application Context" ).GetComponent<CardEvolutionContext>();
			IDictionary<int, int> _necessaryMaterialDictionary = _context.NecessaryMaterialCardDictionary;

			// The counter goes up once per card, so every sprite gets its own name, position
			// and depth.
			int _i = 0;
			foreach( int _key in _necessaryMaterialDictionary.Keys ) {
				// Each dictionary value is used as a card count, so a key with value 3 spawns
				// three sprites with the same thumbnail.
				for( int i = 1; i <= _necessaryMaterialDictionary[_key]; i++ ) {
					_i++;
					GameObject _cardPrefab = ( GameObject )Instantiate( Resources.Load( "Prefab/Card/Absorption Card 2D Sprite" ) );
					_cardPrefab.name = "Card 2D Sprite" + _i;
					_cardPrefab.transform.parent = gameObject.transform;
					_cardPrefab.transform.localScale = new Vector3( 1f, 1f, 1f );

					// どの波から出現するか
					int _wave = _i / 2 + 1;
					// 角度
					int _rad = 30 * _wave;
					int _mod = _i % 2;
					if( _mod == 1 ) {
						_rad *= -1;
					}
					Debug.Log( "Radian = " + _rad );
					if( _rad < 0 ) {
						_rad = 360 + _rad;
					}

					Util _util = SingletonMonoBehaviour<Util>.Instance;
					float _sin = _util.sin( _rad );
					float _cos = _util.cos( _rad );

					_cardPrefab.transform.localPosition = new Vector3( _sin * 300f, _cos * 300f, 1f );
					
					Texture2D _cardThumbnail = CardUtility.LoadThumbnailImage( _key );
					Sprite _sprite = Sprite.Create( _cardThumbnail, new Rect( 0f, 0f, _cardThumbnail.width, _cardThumbnail.height ), new Vector2( 0f, 0f ), 100f, 1, SpriteMeshType.FullRect );
					UI2DSprite _sprite2D = _cardPrefab.GetComponent<UI2DSprite>();
					_sprite2D.sprite2D = _sprite;
					_sprite2D.depth = 32767 + _i;
					_cardThumbnail = null;
					
					TweenPosition _twPosition = TweenPosition.Begin( _cardPrefab, 0.3f, new Vector3( 0f, 0f, 0f ) );
					// Staggers the arrivals: card 1 starts after 0.3 s and card 2 after 0.6 s, so
					// the cards reach the centre in index order.
					_twPosition.delay = 0.3f * _i;
					if( _twPosition != null ) {
						EventDelegate.Add( _twPosition.onFinished, OnCompleteAbsorption );
					}
				}
			}
			// Set after the loop, and because every tween has a delay of at least 0.3 s, no
			// onFinished callback runs before this count is stored.
			_materialCount = _i;
		}
		
		/// <summary>
		/// Card1: 素材カード吸収完了時
		/// </summary>
		void OnCompleteAbsorption()
		{
			Debug.Log( "On complete absorption !" );
			// Every spawned card name is checked. A card is destroyed only once it has reached
			// the exact local origin, and evolution starts only when the last card is removed.
			for( int i = 1; i <= _materialCount; i++ ) {
				GameObject _cardSprite = GameObject.Find( "Card 2D Sprite" + i );
				if( _cardSprite != null ) {
					if( _cardSprite.transform.localPosition.x == 0f ) {
						if( _cardSprite.transform.localPosition.y == 0f ) {
							if( _cardSprite.transform.localPosition.z == 0f ) {
								ParticleSystem _ps = GameObject.Find( "Break Particle System" ).GetComponent<ParticleSystem>();
								_ps.Stop();
								// Stopping first restarts the burst for each arriving card.
								_ps.Play();
								Destroy( _cardSprite );
								if( i == _materialCount ) {
									// 最後のカードを消した時点で
									OnStartEvolution();
								}
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Character1: キャラクター成長開始時
		/// </summary>
		void OnStartEvolution()
		{
			Debug.Log( "On start evolution !" );
			ParticleSystem _ps = GameObject.Find( "Evolution Particle System" ).GetComponent<ParticleSystem>();
			_ps.Play();
			FadeOut();
			Character2DSprite _charaSprite = GameObject.Find( "Character 2D Sprite" ).GetComponent<Character2DSprite>();
			_charaSprite.FadeOut();
			
			ParticleSystem _redPS = GameObject.Find( "Red Particle System" ).GetComponent<ParticleSystem>();
			_redPS.Play();
			ParticleSystem _bluePS = GameObject.Find( "Blue Particle System" ).GetComponent<ParticleSystem>();
			_bluePS.Play();
		}
	}
}
