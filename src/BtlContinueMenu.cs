/*
 * A yes/no menu that is read by polling: PushOk stores the pressed button in Result and sets
 * IsFinish, which the owner checks. Finish destroys the whole object.
 */
using UnityEngine;

public class BtlContinueMenu : FloatingMenu
{
	public bool IsFinish { get; set; }
	public bool Result { get; set; }

	/// <summary>
	/// Layers child depths above the base value: the frame sits at +1 with Center at the base, the
	/// back label and buttons at +2, and the button labels at +3, so Awake's base of 10 puts button
	/// text at 13.
	/// </summary>
	public override void SetPriority( int val )
	{
		this.Priotity = val;

		gameObject.GetComponent< UIPanel >().depth = this.Priotity;

		gameObject.transform.FindChild( "Top" ).GetComponent< UISprite >().depth = this.Priotity + 1;
		gameObject.transform.FindChild( "Bottom" ).GetComponent< UISprite >().depth = this.Priotity + 1;
		gameObject.transform.FindChild( "Center" ).GetComponent< UISprite >().depth = this.Priotity;

		gameObject.transform.FindChild( "BackLabel" ).GetComponent< UILabel >().depth = this.Priotity + 2;
		gameObject.transform.FindChild( "No" ).GetComponent< UISprite >().depth = this.Priotity + 2;
		gameObject.transform.FindChild( "No" ).transform.FindChild( "NoLabel" ).GetComponent< UILabel >().depth = this.Priotity + 3;
		gameObject.transform.FindChild( "Yes" ).GetComponent< UISprite >().depth = this.Priotity + 2;
		gameObject.transform.FindChild( "Yes" ).transform.FindChild( "YesLabel" ).GetComponent< UILabel >().depth = this.Priotity + 3;
	}

	void Awake()
	{
		this.SetPriority( 10 );
		IsFinish = false;
	}
	
	public override void Finish()
	{
		Object.Destroy( this.gameObject );
	}

	public void Back()
	{		
		this.WaitFinish();
	}

	public void PushOk()
	{		
		// Any button not named No counts as yes.
		if( UIButton.current.name == "No" ) {
			Result = false;
		}
		else {
			Result = true;
		}
		IsFinish = true;
	}	
}
