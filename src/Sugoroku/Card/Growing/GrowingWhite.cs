using UnityEngine;

namespace Sugoroku.Card.Growing{
	/// <summary>
	/// Growing white.
	/// </summary>
	public class GrowingWhite : MonoBehaviour {
	
	/// <summary>
	/// The effect fades in to full white over 0.2 s while growing to scale 1.04. It then fades out
	/// over 0.6 s back to scale 1.0, and the object destroys itself.
	/// </summary>
	const float		WHITE_TIME			= 0.2f;							// white time
	const float		WHITE_TURN_TIME		= 0.6f;							// white turn time
	
	SpriteRenderer	cCharacterWhite;									// white object sprite
	bool			isWhiteEffect;										// white effect flag
	float			whiteWait;											// wait time
	bool			whiteTurn;											// reverse flag
	
		// Use this for initialization
		void Awake () {

				cCharacterWhite	= this.gameObject.GetComponent<SpriteRenderer>();
				}
		// Use this for initialization
		void Start () {

				// Reset flag
				isWhiteEffect	= true;
				whiteTurn		= false;
				whiteWait		= 0f;
		
				// set alpha
				cCharacterWhite.color	= new Color(1f, 1f, 1f, 0f);

				}

		// Update is called once per frame
		void Update () {

				if(isWhiteEffect == true){

						whiteWait	+= Time.deltaTime;

						if(whiteTurn == false){

								// Set white sprite
								float alpha	= whiteWait / WHITE_TIME;
								cCharacterWhite.color	= new Color(1f, 1f, 1f, alpha);

								// Set white sprite size
								float size	= 1f + 0.04f * (whiteWait / WHITE_TIME);
								cCharacterWhite.transform.localScale	= new Vector3(size, size, size);
		
								// Switch mode
								if(WHITE_TIME <= whiteWait){
										// The timer restarts so the fade-out measures its 0.6 s
										// from zero.
										whiteWait		= 0f;
										whiteTurn		= true;
										}
								}else{

								// Set white sprite
								float alpha	= 1f - (whiteWait / WHITE_TURN_TIME);
								cCharacterWhite.color	= new Color(1f, 1f, 1f, alpha);

								// Set white sprite size
								float size	= 1.04f - 0.04f * (whiteWait / WHITE_TURN_TIME);
								cCharacterWhite.transform.localScale	= new Vector3(size, size, size);
		
								// End effect
								if(WHITE_TURN_TIME <= whiteWait){
										isWhiteEffect			= false;
		
										// The effect is one-shot and removes its own object when
										// the fade-out completes.
										Destroy(this.gameObject);
										}
								}
						}
				}
	
		// Create instance
		public static GrowingWhite createInstance(GameObject parent){
		
				// Returns null when the prefab cannot be loaded, so callers must check the result.
				GameObject prefab	= MyUtils.loadResourcePrefab("Card/GrowingWhite", "Prefab");
				
				if(prefab == null){
						return null;
					}
			
				prefab.transform.parent 		= parent.transform;
				
				prefab.transform.localScale 	= new Vector3(1f, 1f, 1f);
				// The small negative z offset keeps the white layer off the parent's own plane.
				prefab.transform.localPosition	= new Vector3(0f, 0f, -0.01f);
		
				return prefab.GetComponent<GrowingWhite>();			
			}
	
		// Set sprite
		public void SetSprite(Sprite sprite){
				cCharacterWhite.sprite		= sprite;
			}
		}
}
