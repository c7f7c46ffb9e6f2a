using UnityEngine;

namespace Sugoroku.Card.Growing{
	/// <summary>
	/// Material icon.
	/// </summary>
	public class MaterialIcon : MonoBehaviour {
	
	/// <summary>
	/// The phase strings drive a state machine that ProcPhase steps once per frame: init,
	/// init_wait, icon_in_init, icon_in, icon_white_in_init, icon_white_in, icon_move_base_init,
	/// icon_move_base, then idol. The icon rests in idol until SetPhase(PHASE_ICON_MOVE_INIT) is
	/// called. It then runs icon_move_init, icon_move, effect_init and effect, and rests in end.
	/// Neither idol nor end has a branch, so both are resting states.
	/// </summary>
	public const string	PHASE_INIT					= "init";				// initialize
	public const string	PHASE_INIT_WAIT				= "init_wait";			// init wait
	
	public const string	PHASE_ICON_IN_INIT			= "icon_in_init";		// icon in initialize
	public const string	PHASE_ICON_IN				= "icon_in";			// icon in	
	
    public const string PHASE_ICON_WHITE_IN_INIT    = "icon_white_in_init";	// icon white in initialize
    public const string PHASE_ICON_WHITE_IN         = "icon_white_in";		// icon white in
	
	public const string	PHASE_ICON_MOVE_BASE_INIT	= "icon_move_base_init";// icon move base initialize
	public const string	PHASE_ICON_MOVE_BASE		= "icon_move_base";		// icon move base
	
	public const string	PHASE_ICON_MOVE_INIT		= "icon_move_init";		// icon move initialize
	public const string	PHASE_ICON_MOVE				= "icon_move";			// icon move
	
	public const string	PHASE_EFFECT_INIT			= "effect_init";		// effect initialize
	public const string	PHASE_EFFECT				= "effect";				// effect
	
	public const string	PHASE_IDOL					= "idol";				// idol
	public const string	PHASE_END					= "end";				// end
	
    const float         INIT_WAIT_TIME              = 0.4f;                 // init wait time
	const float			ICON_IN_TIME				= 0.3f;					// icon in time
    const float         ICON_WHITE_IN_TIME          = 0.1f;                 // icon white in time
	const float			ICON_TURN_TIME				= 0.3f;					// icon turn time
	const float			ICON_MOVE_TIME				= 0.2f;					// icon move time
	
	const float			EFFECT_TIME					= 0.1f;					// effect time
	const float			EFFECT_WAVE_TIME			= 1.4f;					// effect wave time
	
	/// <summary>
	/// The icon starts 120 below its base y, rises to 30 above it, and then settles back onto the
	/// base.
	/// </summary>
	const float			START_OFFSET				= 120f;					// start offset
	const float			TURN_OFFSET					=  30f;					// turn offset
	
	GameObject			go3DEffect;											// 3d effect instance
	
	GameObject			white;												// white image
	GameObject			icon;												// item icon
	GameObject			wave;												// effect wave
	
	UITexture			cWhite;												// white texture
	ItemIcon			cIcon;												// item icon
	UI2DSprite			cWave;												// effect wave
	
	string				phase;												// effect phase
	float				waitTime;											// wait time
	float				delayTime;											// delay time
	
	/// <summary>
	/// iTween moves in world space by default, so local y targets are multiplied by the UI Root
	/// scale.
	/// </summary>
	float				rootScale;											// UI Root Scale
	float				basePos;											// basePosition(y)
	float				waitWave;											// wave wait
	
	bool				isWaveEff;											// wave effect flag
	int					cardId;												// card id
	
		// Use this for initialization
		void Awake () {
		
				// Get item
				white			= base.gameObject.transform.Find("White").gameObject;
				cWhite			= white.GetComponent<UITexture>();
				icon			= base.gameObject.transform.Find("Icon").gameObject;
				cIcon			= icon.GetComponent<ItemIcon>();
				icon.SetActive(false);
				white.SetActive(false);

				// Get wave
				wave			= base.gameObject.transform.Find("Wave").gameObject;
				cWave			= wave.GetComponent<UI2DSprite>();
				wave.SetActive(false);

				// Scale
				rootScale		= GameObject.Find("UI Root").transform.localScale.x;
				// Starting in PHASE_END keeps ProcPhase idle until Play is called.
				phase			= MaterialIcon.PHASE_END;
				}
		// Use this for initialization
		void Start () {
				
				}

		// Update is called once per frame
		void Update () {
		
				// Wave effect
				if(isWaveEff == true){
						
						// The wave runs outside ProcPhase, so it keeps fading after the phase
						// reaches end.
						waitWave		+= Time.deltaTime;
						
						// The wave fades out over 0.8 s, e.g. 0.2 s gives alpha 0.75. After that
						// the alpha stays clamped at 0.
						float alpha		= 1f - (waitWave / 0.8f);
						
						if(alpha <= 0f){
								alpha			= 0f;
								}
								
						cWave.alpha		= alpha;
						}
						
				// Proc phase
				ProcPhase();
				}
				
		// Create instance
		public static MaterialIcon createInstance(GameObject parent){
			
				GameObject prefab	= MyUtils.loadResourcePrefab("Card/MaterialIcon", "Prefab");
				
				if(prefab == null){
						return null;
					}
				
				prefab.transform.parent 		= parent.transform;
				// Assigning transform.parent keeps the world scale, so the local scale is reset to
				// restore the prefab's own size under the new parent.
				prefab.transform.localScale 	= new Vector3(1f, 1f, 1f);
		
				return prefab.GetComponent<MaterialIcon>();			
				}
				
		// Set 3d effect.
		public void Set3DEffect(GameObject effect){
				this.go3DEffect		= effect;
				}
				
		// Set Material info
		public void SetMaterialInfo(int id, float delay){
				
				this.cardId			= id;
				// The delay is the number of seconds the icon waits in init_wait before it starts
				// rising, which lets several icons be staggered.
				this.delayTime		= delay;
				}
				
		// Play
		public void Play(){

				// Get base pos.
				basePos		= this.gameObject.transform.localPosition.y;

				// Set phase.
				phase		= MaterialIcon.PHASE_INIT;
				}
	
	
		// Get phase
		public string GetPhase(){
				return phase;
				}
				
		/// <summary>
		/// This is how an idle icon is sent on to the move phase. A string that matches no branch
		/// leaves the icon standing still.
		/// </summary>
		public void SetPhase(string param){
			this.phase = param;
		}
				
		// Proc phase
		private void ProcPhase(){
		
				// ----------------------------------------------------------
				// 初期化
				// ----------------------------------------------------------
				if(phase == MaterialIcon.PHASE_INIT){
						
						// Set icon not visible
						icon.SetActive(false);
						// The icon and the white layer start at scale 1.2 and shrink to 1.0 during
						// icon_white_in.
						icon.transform.localScale		= new Vector3(1.2f, 1.2f, 1.2f);
						
						// Set white not visible
						white.SetActive(false);
						white.transform.localScale		= new Vector3(1.2f, 1.2f, 1.2f);
						
						// Create item icon
						cIcon.changeIcon(ItemIcon.Category.Card, cardId);
						
						// Set effect not visible
						cWave.transform.localScale		= new Vector3(0f, 0f, 0f);
						
						// Set start position
						this.gameObject.transform.localPosition = new Vector3(this.gameObject.transform.localPosition.x, basePos - MaterialIcon.START_OFFSET, 0f);
						
						waitTime		= 0f;
						
						phase			= MaterialIcon.PHASE_INIT_WAIT;
						
				// ----------------------------------------------------------
				// 待機
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_INIT_WAIT){
						
						// Wait.
						waitTime		+= Time.deltaTime;
						// Even with a delay of 0, init_wait lasts one frame, because the check
						// runs after the first add.
						if(delayTime <= waitTime){
								phase			= MaterialIcon.PHASE_ICON_IN_INIT;
								}
						
				// ----------------------------------------------------------
				// アイコンin初期化
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_IN_INIT){
						
						// Set white visible
						white.SetActive(true);
						
						// Set texture alpha 0.
						cWhite.alpha	= 0f;
						
						// Move
						iTween.MoveTo(this.gameObject, iTween.Hash("y", (basePos + MaterialIcon.TURN_OFFSET)*rootScale, "time", MaterialIcon.ICON_IN_TIME));
						
						// The rise uses iTween's default ease over ICON_IN_TIME, the same 0.3 s
						// the white fade-in below measures.
						waitTime		= 0f;

						phase			= MaterialIcon.PHASE_ICON_IN;
						
				// ----------------------------------------------------------
				// アイコンin
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_IN){

						// Wait.
						waitTime		+= Time.deltaTime;
						
						// Calc white alpha
						float alpha		= waitTime / MaterialIcon.ICON_IN_TIME;
						
						// Set white alpha
						cWhite.alpha	= alpha;

						// Any alpha overshoot on the last frame is replaced by exactly 1 in the
						// next phase.
						if(MaterialIcon.ICON_IN_TIME <= waitTime){

								phase	= MaterialIcon.PHASE_ICON_WHITE_IN_INIT;
								}	
		
				// ----------------------------------------------------------
				// アイコンwhite_in初期化
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_WHITE_IN_INIT){

						// Set icon visible 
						icon.SetActive(true);

						// Set white texture
						cWhite.alpha	= 1f;

						waitTime        = 0;

						phase           = MaterialIcon.PHASE_ICON_WHITE_IN;

				// ----------------------------------------------------------
				// アイコンwhite_in
				// ----------------------------------------------------------				                
				} else if (phase == MaterialIcon.PHASE_ICON_WHITE_IN) {
						// Wait.
						waitTime += Time.deltaTime;
						
						// Calc white alpha
						float alpha = 1f - (waitTime / ICON_WHITE_IN_TIME);
						
						// Set white alpha
						cWhite.alpha = alpha;
						
						// The shrink amount reuses ICON_MOVE_TIME (0.2), so the scale goes from
						// 1.2 to 1.0 over 0.1 s, e.g. 0.05 s gives 1.1. Changing ICON_MOVE_TIME
						// also changes this shrink.
						float scale = 1.2f - ICON_MOVE_TIME*(waitTime / ICON_WHITE_IN_TIME);						
						this.icon.transform.localScale			= new Vector3(scale, scale, scale);
						this.white.transform.localScale			= new Vector3(scale, scale, scale);
						
                        if (MaterialIcon.ICON_WHITE_IN_TIME <= waitTime)
                        {
								phase	= MaterialIcon.PHASE_ICON_MOVE_BASE_INIT;
						}	
									
				// ----------------------------------------------------------
				// アイコンmove_base初期化
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_MOVE_BASE_INIT){
				
						// Move
						iTween.MoveTo(
								this.gameObject, 
								iTween.Hash( 	
										"y",				basePos * rootScale,
										"time",				MaterialIcon.ICON_IN_TIME,
										"easetype",			iTween.EaseType.linear)
							);
					
						// The timer matches the linear tween's duration, so idol is entered when
						// the icon is back on its base.
						waitTime		= 0f;
						
						phase			= MaterialIcon.PHASE_ICON_MOVE_BASE;
							
				// ----------------------------------------------------------
				// アイコンmove_base
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_MOVE_BASE){
						
						waitTime		+= Time.deltaTime;

						if(MaterialIcon.ICON_IN_TIME <= waitTime){

								// idol.
								phase	= MaterialIcon.PHASE_IDOL;
								}	
	
				// ----------------------------------------------------------
				// アイコンmove初期化
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_MOVE_INIT){

						// Set white texture
						cWhite.alpha	= 0f;

						// Move
						iTween.MoveTo(
								this.gameObject, 
								iTween.Hash( 	
										"x",				0,
										"y",				0,
										"time",				MaterialIcon.ICON_MOVE_TIME,
										"easetype",			iTween.EaseType.easeInCubic)
							);
						
						// The icon flies to world x and y 0, not scaled by rootScale, with a cubic
						// ease-in over 0.2 s.
						waitTime		= 0f;

						phase			= MaterialIcon.PHASE_ICON_MOVE;
	
				// ----------------------------------------------------------
				// アイコンmove
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_ICON_MOVE){

						// Wait.
						waitTime		+= Time.deltaTime;


						// Calc white alpha
						float alpha		= waitTime / MaterialIcon.ICON_MOVE_TIME;
						
						// Set white alpha
						cWhite.alpha	= alpha;

						// The effect starts at 90% of the flight (0.18 s), so the burst overlaps
						// the end of the move.
						if(MaterialIcon.ICON_MOVE_TIME * 0.9f <= waitTime){

								phase	= MaterialIcon.PHASE_EFFECT_INIT;
								}	
		
				// ----------------------------------------------------------
				// エフェクト初期化
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_EFFECT_INIT){

						// The wave fade is held off until the icon hides; the wave itself was
						// scaled to 0 in init.
						waitWave			= 0f;
						isWaveEff			= false;
						
						wave.SetActive(true);
						// The wave grows from scale 0 to 1.5 over 1.4 s. This keeps running after
						// the phase has reached end.
						iTween.ScaleTo(wave, iTween.Hash("x", 1.5f, "y", 1.5f, "z", 1.5f, "time", MaterialIcon.EFFECT_WAVE_TIME));
						
						// go3DEffect must be set through Set3DEffect before this phase, or a
						// NullReferenceException is thrown. With the default options, Unity logs
						// an error if no receiver has OnCharacterEffect.
						go3DEffect.SendMessage("OnCharacterEffect");
						
						waitTime		= 0f;

						phase			= MaterialIcon.PHASE_EFFECT;
	
				// ----------------------------------------------------------
				// エフェクト表示
				// ----------------------------------------------------------
				}else if(phase == MaterialIcon.PHASE_EFFECT){
				
						// White effect.
						waitTime			+= Time.deltaTime;
						
						// The flag makes the icon and white layer hide only once, after 0.1 s, and
						// starts the wave fade in Update.
						if(isWaveEff == false && MaterialIcon.EFFECT_TIME <= waitTime){
								white.SetActive(false);
								icon.SetActive(false);

								isWaveEff		= true;
								}
						
						// エフェクトラスト
						if(MaterialIcon.EFFECT_TIME <= waitTime){
						
										// Both checks use EFFECT_TIME, so the hide and the switch
										// to end happen on the same frame.
										waitTime		= 0f;
										phase			= MaterialIcon.PHASE_END;
								}
						
				}
				
			}
		}
}
