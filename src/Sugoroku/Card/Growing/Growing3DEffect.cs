using UnityEngine;

namespace Sugoroku.Card.Growing{
	/// <summary>
	/// Growing 3D effect: the base card's character and the wall behind it. Play runs: init,
	/// init_wait, chara_in (the character fades in), wall_in_init, wall_in (the wall slides in
	/// from z 7 to 5.5 while fading in; GrowingManager starts the 2D effect here), then end.
	/// Before Play it rests in end. OnCharacterEffect (sent by each MaterialIcon reaching the
	/// card) flashes the character white.
	/// </summary>
	public class Growing3DEffect : MonoBehaviour {

	public const string	PHASE_INIT					= "init";				// initialize
	public const string	PHASE_INIT_WAIT				= "init_wait";			// init wait
	public const string	PHASE_CHARA_IN				= "chara_in";			// character in
	public const string	PHASE_WALL_IN_INIT			= "wall_in_init";		// wall in initialize
	public const string	PHASE_WALL_IN				= "wall_in";			// wall in
	public const string	PHASE_END					= "end";				// end

	const float			INIT_WAIT_TIME				= 0.5f;					// init wait time
	const float			CHARA_IN_TIME				= 0.6f;					// character in time
	const float			WALL_IN_TIME				= 0.8f;					// wall in time

	SpriteRenderer		cCharacter;											// character sprite
	GameObject			wall;												// wall
	string				phase;												// effect phase
	float				waitTime;											// wait time

		void Awake () {
				cCharacter	= transform.Find("Character").GetComponent<SpriteRenderer>();
				wall		= transform.Find("Wall").gameObject;
				cCharacter.gameObject.SetActive(false);
				wall.SetActive(false);
				phase		= PHASE_END;
				}

		void Update () {
				ProcPhase();
				}

		// Create instance: the effect object with its character and wall.
		public static Growing3DEffect createInstance(){
				GameObject go			= new GameObject("Growing3DEffect");
				GameObject character	= new GameObject("Character");
				character.transform.parent	= go.transform;
				character.AddComponent<SpriteRenderer>();
				GameObject wall			= new GameObject("Wall");
				wall.transform.parent		= go.transform;
				wall.AddComponent<MeshRenderer>();
				return go.AddComponent<Growing3DEffect>();
				}

		// Set base info: the character shown is the base card's.
		public void SetBaseInfo(int cardId){
				Texture2D texture		= CardUtility.LoadCharacterImage(cardId);
				cCharacter.sprite		= Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
				}

		// Play
		public void Play(){
				phase		= PHASE_INIT;
				}

		// Get phase
		public string GetPhase(){
				return phase;
				}

		// Sent by a MaterialIcon when it reaches the card: a white flash over the character.
		void OnCharacterEffect(){
				GrowingWhite white	= GrowingWhite.createInstance(cCharacter.gameObject);
				if(white != null){
						white.SetSprite(cCharacter.sprite);
						}
				}

		void ProcPhase(){
				if(phase == PHASE_INIT){
						cCharacter.gameObject.SetActive(true);
						cCharacter.color		= new Color(1f, 1f, 1f, 0f);
						wall.SetActive(false);
						waitTime		= 0f;
						phase			= PHASE_INIT_WAIT;

				}else if(phase == PHASE_INIT_WAIT){
						waitTime		+= Time.deltaTime;
						if(INIT_WAIT_TIME <= waitTime){
								waitTime		= 0f;
								phase			= PHASE_CHARA_IN;
								}

				}else if(phase == PHASE_CHARA_IN){
						waitTime		+= Time.deltaTime;
						cCharacter.color		= new Color(1f, 1f, 1f, Mathf.Min(1f, waitTime / CHARA_IN_TIME));
						if(CHARA_IN_TIME <= waitTime){
								phase			= PHASE_WALL_IN_INIT;
								}

				}else if(phase == PHASE_WALL_IN_INIT){
						wall.SetActive(true);
						wall.transform.localPosition	= new Vector3(0f, 0f, 7f);
						wall.renderer.material.color	= new Color(1f, 1f, 1f, 0f);
						waitTime		= 0f;
						phase			= PHASE_WALL_IN;

				}else if(phase == PHASE_WALL_IN){
						waitTime		+= Time.deltaTime;
						float rate		= Mathf.Min(1f, waitTime / WALL_IN_TIME);
						wall.transform.localPosition	= new Vector3(0f, 0f, 7f - 1.5f * rate);
						wall.renderer.material.color	= new Color(1f, 1f, 1f, rate);
						if(WALL_IN_TIME <= waitTime){
								phase			= PHASE_END;
								}
						}
				}
		}
}
